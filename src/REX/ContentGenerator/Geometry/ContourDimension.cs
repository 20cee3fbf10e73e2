using System;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// A labelled dimension line of a 2D picture: it measures from Start to End and is drawn
    /// parallel to them, moved by Offset.
    /// </summary>
    public class ContourDimension
    {
        /// <summary>
        /// side true puts the line on the left of Start-End (above a left-to-right edge), false on
        /// the right; level counts the steps it is moved out.
        /// </summary>
        public ContourDimension(REXxyz start, REXxyz end, int level, bool side, string label)
        {
            this.Start = start;
            this.End = end;
            this.Label = label;
            double[] dir = REXGeometry.GetUnitVector(REXGeometry.Subtract(end.getDblArray(), start.getDblArray()));
            double[] normal = side ? REXGeometry.RotateXYAntiClockwise(dir, Math.PI / 2) : REXGeometry.RotateXYClockwise(dir, Math.PI / 2);
            this.Offset = new REXxyz(REXGeometry.Multiply(normal, level));
        }

        public REXxyz Start { get; private set; }
        public REXxyz End { get; private set; }
        public string Label { get; private set; }

        /// <summary>
        /// The shift of the dimension line from Start-End, in steps whose length the caller
        /// picks for its picture: the unit normal on the chosen side times the level.
        /// </summary>
        public REXxyz Offset { get; private set; }
    }
}
