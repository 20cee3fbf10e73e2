// Framework replacement (stubs/): stands in for the maker's REX.Common.Geometry frame class.
namespace REX.Common.Geometry
{
    /// <summary>
    /// A frame: a global point is Origin + p0 * BasisX + p1 * BasisY + p2 * BasisZ. A new frame is
    /// the identity.
    /// </summary>
    public class TransformDbl
    {
        public double[] BasisX { get; set; }
        public double[] BasisY { get; set; }
        public double[] BasisZ { get; set; }
        public double[] Origin { get; set; }

        public TransformDbl()
        {
            BasisX = new double[] { 1, 0, 0 };
            BasisY = new double[] { 0, 1, 0 };
            BasisZ = new double[] { 0, 0, 1 };
            Origin = new double[] { 0, 0, 0 };
        }
    }
}
