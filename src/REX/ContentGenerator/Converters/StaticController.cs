/*
 * Holds an empty application-closing handler, so closing the application runs nothing here.
 */
using System.CodeDom.Compiler;
using System.Windows.Forms;

using Autodesk.Revit.UI.Events;
using REX.Common;

namespace REX.ContentGenerator.Converters
{
    public static class StaticController
    {
        public static void Application_ApplicationClosing(
                   object sender, ApplicationClosingEventArgs e)
        {
        }
    }
}
