// Framework replacement (stubs/): stands in for the maker's REX.Geometry vector type, which the
// library names only as an alias target.
namespace REX.Geometry
{
    public class Vector
    {
    }
}
