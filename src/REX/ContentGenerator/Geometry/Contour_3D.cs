using System.Collections.Generic;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// A contour in 3D space, such as a bar's centre line.
    /// </summary>
    public class Contour_3D : ContourCont
    {
        /// <summary>
        /// Where the next element starts.
        /// </summary>
        private REXxyz _Current;

        public Contour_3D()
        {
        }

        /// <summary>
        /// A polyline: one line per pair of neighbouring points.
        /// </summary>
        public Contour_3D(List<REXxyz> pts)
        {
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                ElemList.Add(new ContourLine(new REXxyz(pts[i]), new REXxyz(pts[i + 1])));
            }
        }

        /// <summary>
        /// A deep copy: transforming the copy leaves the pattern unchanged.
        /// </summary>
        public Contour_3D(Contour_3D pattern)
        {
            foreach (ContourElem elem in pattern.ElemList)
            {
                ContourLine line = elem as ContourLine;
                ContourArc2 arc = elem as ContourArc2;
                if (line != null)
                {
                    ElemList.Add(new ContourLine(new REXxyz(line.Start), new REXxyz(line.End)));
                }
                else if (elem.ElemType == EContElemType.arc)
                {
                    ElemList.Add(new ContourArc(new REXxyz(arc.Start), new REXxyz(arc.End), new REXxyz(arc.Middle)));
                }
                else
                {
                    ElemList.Add(new ContourArc2(arc));
                }
            }
        }

        /// <summary>
        /// Starts the path at the point.
        /// </summary>
        public void StartContour(REXxyz pt)
        {
            _Current = pt;
        }

        /// <summary>
        /// A line from the current point to pt.
        /// </summary>
        public void LineTo(REXxyz pt)
        {
            ElemList.Add(new ContourLine(new REXxyz(_Current), new REXxyz(pt)));
            _Current = pt;
        }

        /// <summary>
        /// An arc from the current point through middle to end.
        /// </summary>
        public void ArcTo(REXxyz end, REXxyz middle)
        {
            ElemList.Add(new ContourArc(new REXxyz(_Current), new REXxyz(end), new REXxyz(middle)));
            _Current = end;
        }

        /// <summary>
        /// Multiplies every length by coeff, as when the unit changes.
        /// </summary>
        public void MultiplyLengthDim(double coeff)
        {
            foreach (ContourElem elem in ElemList)
            {
                elem.MultiplyLengthDim(coeff);
            }
        }
    }
}
