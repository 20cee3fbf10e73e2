/*
 * Stores a contour arc as its start, middle and end points. The arc can be scaled, shifted in its
 * plane, and transformed between coordinate systems. Each of these operations acts on the three
 * points alone.
 */
using System.Collections.Generic;

using REX.Common;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    #region contour primitives

    public class ContourArc2 : ContourElem
    {
        public ContourArc2(REXxyz st, REXxyz end, REXxyz middle)
        {
            this.Start = st;
            this.End = end;
            this.Middle = middle;
            this._type = EContElemType.arc2;
        }

        /// <summary>
        /// The new arc gets new point objects built from the pattern's points; MultiplyLengthDim
        /// and Translate edit points in place, so shared points would move in both arcs.
        /// </summary>
        public ContourArc2(ContourArc2 pattern)
            : this(new REXxyz(pattern.Start), new REXxyz(pattern.End), new REXxyz(pattern.Middle))
        {
        }

        public REXxyz Start { get; set; }
        public REXxyz End { get; set; }
        public REXxyz Middle { get; set; }

        /// <summary>
        /// Each coordinate is multiplied, which scales the arc about the origin.
        /// </summary>
        public override void MultiplyLengthDim(double coeff)
        {
            this.Start.x *= coeff;
            this.Start.y *= coeff;
            this.Start.z *= coeff;

            this.End.x *= coeff;
            this.End.y *= coeff;
            this.End.z *= coeff;

            this.Middle.x *= coeff;
            this.Middle.y *= coeff;
            this.Middle.z *= coeff;
        }

        /// <summary>
        /// Only x and y move; z is kept.
        /// </summary>
        public override void Translate(double x, double y)
        {
            this.Start.x += x;
            this.Start.y += y;

            this.End.x += x;
            this.End.y += y;

            this.Middle.x += x;
            this.Middle.y += y;
        }

        /// <summary>
        /// Points come in the order start, middle, end: two points when end is false, three when it
        /// is true.
        /// </summary>
        public override List<REXxyz> GetPointList(bool end)
        {
            List<REXxyz> lst = new List<REXxyz>() { Start, Middle };
            if (end) lst.Add(End);
            return lst;
        }

        #region Implementation IMatrixTransform

        public override void Transform(REX.Common.Geometry.TransformDbl trans, bool toLocal)
        {
            this.Start = Transform(this.Start, trans, toLocal);
            this.End = Transform(this.End, trans, toLocal);
            this.Middle = Transform(this.Middle, trans, toLocal);
        }

        #endregion

    }
    #endregion
}
