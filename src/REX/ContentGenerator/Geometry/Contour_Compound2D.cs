using System;
using System.Collections.Generic;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Geometry
{
    /// <summary>
    /// A 2D picture: one or more paths of lines and arcs, with labelled dimension lines and radius
    /// marks. Each path starts at StartContour; the drawing calls continue from the current point.
    /// </summary>
    public class Contour_Compound2D
    {
        private List<ContourCont> _Contours = new List<ContourCont>();
        private List<ContourDimension> _Dimensions = new List<ContourDimension>();
        private List<ContourDimensionRadius> _RadiusDimensions = new List<ContourDimensionRadius>();
        private double _X;
        private double _Y;

        #region picture

        /// <summary>
        /// The paths in drawing order. Arcs are ContourArc elements with a middle point on the arc.
        /// </summary>
        public List<ContourCont> Contours
        {
            get { return _Contours; }
        }

        public List<ContourDimension> Dimensions
        {
            get { return _Dimensions; }
        }

        public List<ContourDimensionRadius> RadiusDimensions
        {
            get { return _RadiusDimensions; }
        }

        #endregion

        #region drawing

        /// <summary>
        /// Starts a new path at the absolute point (x, y).
        /// </summary>
        public void StartContour(double x, double y)
        {
            _Contours.Add(new ContourCont());
            _X = x;
            _Y = y;
        }

        /// <summary>
        /// A line from the current point to (x, y), or to the current point plus (x, y) when
        /// relative is true.
        /// </summary>
        public void LineTo(double x, double y, bool relative = false)
        {
            if (relative)
            {
                x += _X;
                y += _Y;
            }
            _Contours[_Contours.Count - 1].ElemList.Add(new ContourLine(new REXxyz(_X, _Y, 0), new REXxyz(x, y, 0)));
            _X = x;
            _Y = y;
        }

        /// <summary>
        /// A horizontal line dx long from the current point.
        /// </summary>
        public void LineToX(double dx)
        {
            LineTo(dx, 0, true);
        }

        /// <summary>
        /// A vertical line dy long from the current point.
        /// </summary>
        public void LineToY(double dy)
        {
            LineTo(0, dy, true);
        }

        /// <summary>
        /// The shorter arc of radius |r| from the current point to the absolute point (x, y), turning
        /// as dir says. The sign of r is not used.
        /// </summary>
        public void ArcTo(double x, double y, double r, EArcDir dir)
        {
            REXxyz centre, middle;
            GetArc(_X, _Y, x, y, r, dir, out centre, out middle);
            _Contours[_Contours.Count - 1].ElemList.Add(new ContourArc(new REXxyz(_X, _Y, 0), new REXxyz(x, y, 0), middle));
            _X = x;
            _Y = y;
        }

        /// <summary>
        /// A dimension line labelled label, measuring (x1, y1)-(x2, y2); side true puts it on the
        /// left of that direction, level is how many steps out it sits.
        /// </summary>
        public void DimensionLine(double x1, double y1, double x2, double y2, int level, bool side, string label)
        {
            _Dimensions.Add(new ContourDimension(new REXxyz(x1, y1, 0), new REXxyz(x2, y2, 0), level, side, label));
        }

        /// <summary>
        /// A radius mark labelled label on the arc that ArcTo draws from (x1, y1) to (x2, y2) with
        /// the same r and dir.
        /// </summary>
        public void DimensionRadius(double x1, double y1, double x2, double y2, double r, bool flag, EArcDir dir, string label)
        {
            REXxyz centre, middle;
            double radius = GetArc(x1, y1, x2, y2, r, dir, out centre, out middle);
            _RadiusDimensions.Add(new ContourDimensionRadius(centre, middle, radius, flag, label));
        }

        /// <summary>
        /// The shorter arc from (x1, y1) to (x2, y2) with radius |r|: its centre lies on the chord's
        /// left for CCW and on its right for CW, sqrt(r^2 - (chord/2)^2) from the chord's middle.
        /// A radius shorter than half the chord gives the half circle over the chord. Returns the
        /// radius used; middle is the arc's middle point.
        /// </summary>
        private static double GetArc(double x1, double y1, double x2, double y2, double r, EArcDir dir, out REXxyz centre, out REXxyz middle)
        {
            double chord = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
            double radius = Math.Max(Math.Abs(r), chord / 2);
            double h = Math.Sqrt(radius * radius - chord * chord / 4);
            // The unit normal of the chord towards the centre.
            double nx = -(y2 - y1) / chord;
            double ny = (x2 - x1) / chord;
            if (dir == EArcDir.CW)
            {
                nx = -nx;
                ny = -ny;
            }
            centre = new REXxyz((x1 + x2) / 2 + h * nx, (y1 + y2) / 2 + h * ny, 0);
            middle = new REXxyz(centre.x - radius * nx, centre.y - radius * ny, 0);
            return radius;
        }

        #endregion
    }
}
