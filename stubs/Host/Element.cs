// Host stand-in (stubs/): the CAD host is not rebuilt. An element of the host's document.
namespace Autodesk.Revit.DB
{
    public class Element
    {
    }
}
