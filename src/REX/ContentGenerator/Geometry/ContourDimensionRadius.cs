using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// A labelled radius mark of a 2D picture: it runs from the bend's Centre to Middle, the
    /// middle point of the arc.
    /// </summary>
    public class ContourDimensionRadius
    {
        public ContourDimensionRadius(REXxyz centre, REXxyz middle, double radius, bool flag, string label)
        {
            this.Centre = centre;
            this.Middle = middle;
            this.Radius = radius;
            this.Flag = flag;
            this.Label = label;
        }

        public REXxyz Centre { get; private set; }
        public REXxyz Middle { get; private set; }
        public double Radius { get; private set; }

        /// <summary>
        /// The flag the drawing passed (true only for the "12" shapes); the drawings do not show
        /// what it means.
        /// </summary>
        public bool Flag { get; private set; }

        public string Label { get; private set; }
    }
}
