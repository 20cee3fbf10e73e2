/*
 * Straight contour segment held as two points. Scaling and translating change those points in
 * place, while Transform replaces them with new points.
 */
using System.Collections.Generic;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    #region contour primitives

    /// <summary>
    /// Straight segment from Start to End.
    /// </summary>
    public class ContourLine : ContourElem
    {
        public ContourLine(REXxyz st, REXxyz end)
        {
            this.Start = st;
            this.End = end;
            this._type = EContElemType.line;
        }

        public REXxyz Start { get; set; }
        public REXxyz End { get; set; }

        /// <summary>
        /// All three coordinates of both points are scaled. The REXxyz objects are changed in
        /// place, so any other holder of them sees the change.
        /// </summary>
        public override void MultiplyLengthDim(double coeff)
        {
            this.Start.x *= coeff;
            this.Start.y *= coeff;
            this.Start.z *= coeff;

            this.End.x *= coeff;
            this.End.y *= coeff;
            this.End.z *= coeff;
        }

        /// <summary>
        /// Only x and y move; z is left as it is.
        /// </summary>
        public override void Translate(double x, double y)
        {
            this.Start.x += x;
            this.Start.y += y;
            this.End.x += x;
            this.End.y += y;
        }

        /// <summary>
        /// Start alone unless end is true, so joined segments in a contour list each shared point
        /// once.
        /// </summary>
        public override List<REXxyz> GetPointList(bool end)
        {
            List<REXxyz> lst = new List<REXxyz>() { Start };
            if (end) lst.Add(End);
            return lst;
        }

        public override void Transform(TransformDbl trans, bool toLocal)
        {
            this.Start = Transform(this.Start, trans, toLocal);
            this.End = Transform(this.End, trans, toLocal);
        }
    }

    #endregion
}
