using System.Collections.Generic;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    #region contour primitives

    /// <summary>
    /// One element of a contour path.
    /// </summary>
    public abstract class ContourElem
    {
        protected EContElemType _type;

        public EContElemType ElemType
        {
            get { return _type; }
        }

        public abstract void MultiplyLengthDim(double coeff);

        public abstract void Translate(double x, double y);

        /// <summary>
        /// The element's points in path order; the end point only when end is true.
        /// </summary>
        public abstract List<REXxyz> GetPointList(bool end);

        public abstract void Transform(TransformDbl trans, bool toLocal);

        /// <summary>
        /// A new point: p in the frame's local coordinates when toLocal is true, else p taken as
        /// local and returned in global ones.
        /// </summary>
        protected REXxyz Transform(REXxyz p, TransformDbl trans, bool toLocal)
        {
            if (toLocal)
            {
                return new REXxyz(REXGeometry.TransformSinglePt2Local(p.getDblArray(), trans));
            }
            return new REXxyz(REXGeometry.TransformSinglePt2Global(p.getDblArray(), trans));
        }
    }

    #endregion
}
