// Framework replacement (stubs/): stands in for the maker's REX.Geometry point type, which the
// library names only as an alias target.
namespace REX.Geometry
{
    public class Point
    {
    }
}
