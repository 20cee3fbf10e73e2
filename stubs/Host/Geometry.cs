// Host stand-in (stubs/): the CAD host is not rebuilt. Points and the bound curves of a bar's
// centre line: a line between two points and an arc through three.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ()
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        internal static XYZ Add(XYZ a, XYZ b, double scale)
        {
            return new XYZ(a.X + b.X * scale, a.Y + b.Y * scale, a.Z + b.Z * scale);
        }

        internal static double Dot(XYZ a, XYZ b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        internal static XYZ Cross(XYZ a, XYZ b)
        {
            return new XYZ(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal static XYZ Unit(XYZ a)
        {
            return Add(new XYZ(), a, 1 / Math.Sqrt(Dot(a, a)));
        }
    }

    public class XYZArray : IEnumerable<XYZ>
    {
        private List<XYZ> _Points;

        public XYZArray(IList<XYZ> points)
        {
            _Points = new List<XYZ>(points);
        }

        public int Size
        {
            get { return _Points.Count; }
        }

        public XYZ this[int index]
        {
            get { return _Points[index]; }
        }

        public IEnumerator<XYZ> GetEnumerator()
        {
            return _Points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class Curve
    {
        protected XYZ[] _Ends;

        public XYZ GetEndPoint(int index)
        {
            return _Ends[index];
        }

        /// <summary>
        /// Points along the curve from its first end to its last.
        /// </summary>
        public abstract IList<XYZ> Tessellate();

        /// <summary>
        /// The same curve with every point mapped.
        /// </summary>
        internal abstract Curve Map(Func<XYZ, XYZ> map);
    }

    public class Line : Curve
    {
        public static Line CreateBound(XYZ end0, XYZ end1)
        {
            Line line = new Line();
            line._Ends = new XYZ[] { end0, end1 };
            return line;
        }

        public override IList<XYZ> Tessellate()
        {
            return new List<XYZ>(_Ends);
        }

        internal override Curve Map(Func<XYZ, XYZ> map)
        {
            return CreateBound(map(_Ends[0]), map(_Ends[1]));
        }
    }

    /// <summary>
    /// The arc from end0 through pointOnArc to end1, on the circle through the three points; it
    /// runs counter-clockwise about its Normal.
    /// </summary>
    public class Arc : Curve
    {
        private const int Segments = 16;
        private XYZ _PointOnArc;

        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            Arc arc = new Arc();
            arc._Ends = new XYZ[] { end0, end1 };
            arc._PointOnArc = pointOnArc;
            XYZ a = XYZ.Add(end0, end1, -1), b = XYZ.Add(pointOnArc, end1, -1), axb = XYZ.Cross(a, b);
            // The centre of the circle through three points, from the third one.
            XYZ c = XYZ.Cross(XYZ.Add(XYZ.Add(new XYZ(), b, XYZ.Dot(a, a)), a, -XYZ.Dot(b, b)), axb);
            arc.Center = XYZ.Add(end1, c, 1 / (2 * XYZ.Dot(axb, axb)));
            XYZ r = XYZ.Add(end0, arc.Center, -1);
            arc.Radius = Math.Sqrt(XYZ.Dot(r, r));
            arc.Normal = XYZ.Unit(XYZ.Cross(XYZ.Add(pointOnArc, end0, -1), XYZ.Add(end1, pointOnArc, -1)));
            return arc;
        }

        public XYZ Center { get; private set; }
        public double Radius { get; private set; }
        public XYZ Normal { get; private set; }

        /// <summary>
        /// 17 points: the ends and 15 between them at equal angles, so the middle one is half way.
        /// </summary>
        public override IList<XYZ> Tessellate()
        {
            XYZ r0 = XYZ.Add(_Ends[0], Center, -1), r1 = XYZ.Add(_Ends[1], Center, -1);
            XYZ side = XYZ.Cross(Normal, r0);
            double sweep = Math.Atan2(XYZ.Dot(XYZ.Cross(r0, r1), Normal), XYZ.Dot(r0, r1));
            if (sweep <= 0)
            {
                sweep += 2 * Math.PI;
            }
            List<XYZ> points = new List<XYZ>() { _Ends[0] };
            for (int i = 1; i < Segments; i++)
            {
                double t = sweep * i / Segments;
                points.Add(XYZ.Add(XYZ.Add(Center, r0, Math.Cos(t)), side, Math.Sin(t)));
            }
            points.Add(_Ends[1]);
            return points;
        }

        internal override Curve Map(Func<XYZ, XYZ> map)
        {
            return Create(map(_Ends[0]), map(_Ends[1]), map(_PointOnArc));
        }
    }
}
