using System.Collections.Generic;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    #region contour primitives

    /// <summary>
    /// Arc from Start through Middle, a point on the arc, to End.
    /// </summary>
    public class ContourArc : ContourArc2
    {
        public ContourArc(REXxyz st, REXxyz end, REXxyz middle)
            : base(st, end, middle)
        {
            this._type = EContElemType.arc;
        }
    }

    #endregion
}
