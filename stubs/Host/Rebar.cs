// Host stand-in (stubs/): the CAD host is not rebuilt. A reinforcing bar of the host's document.
namespace Autodesk.Revit.DB.Structure
{
    public class Rebar : Element
    {
    }
}
