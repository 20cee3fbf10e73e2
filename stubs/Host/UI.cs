// Host stand-in (stubs/): the CAD host is not rebuilt. What the host hands a command (the active
// document of its application) and the application-closing event's arguments.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; private set; }
    }

    public class UIApplication
    {
        public UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
        }

        public UIDocument ActiveUIDocument { get; private set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; private set; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ApplicationClosingEventArgs : EventArgs
    {
    }
}
