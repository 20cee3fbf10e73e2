// Framework replacement (stubs/): stands in for the maker's REX.Common.Geometry box of points.
namespace REX.Common.Geometry
{
    /// <summary>
    /// The smallest axis-aligned box holding the points added; Min is its lowest corner, null while
    /// no point is added.
    /// </summary>
    public class BoundingBoxREXxyz
    {
        public REXxyz Min { get; private set; }

        public void AddPoint(REXxyz pt)
        {
            Min = Min == null ? new REXxyz(pt) : new REXxyz(System.Math.Min(Min.x, pt.x), System.Math.Min(Min.y, pt.y), System.Math.Min(Min.z, pt.z));
        }
    }
}
