// Framework replacement (stubs/): stands in for the maker's REX.Common.Geometry helper class.
// Vector and frame arithmetic on double[3] arrays; every method returns a new array.
using System;

namespace REX.Common.Geometry
{
    public static class REXGeometry
    {
        public const double EpsilonLength = 1e-9;

        public static double[] TransformSinglePt2Global(double[] p, TransformDbl t)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
            {
                r[i] = t.Origin[i] + p[0] * t.BasisX[i] + p[1] * t.BasisY[i] + p[2] * t.BasisZ[i];
            }
            return r;
        }

        /// <summary>
        /// A direction given in the frame's axes, in global ones; the origin does not enter.
        /// </summary>
        public static double[] TransformVector2Global(double[] v, TransformDbl t)
        {
            return Subtract(TransformSinglePt2Global(v, t), t.Origin);
        }

        public static double[] TransformSinglePt2Local(double[] p, TransformDbl t)
        {
            return TransformSinglePt2Global(p, InverseTransform(t));
        }

        /// <summary>
        /// The frame that maps global points back to this frame's local ones, or null when the
        /// basis is singular.
        /// </summary>
        public static TransformDbl InverseTransform(TransformDbl t)
        {
            double[] a = t.BasisX, b = t.BasisY, c = t.BasisZ;
            double det = Dot(a, CrossProduct(b, c));
            if (Math.Abs(det) < EpsilonLength)
            {
                return null;
            }
            // The rows of the inverse are the cross products of the columns, divided by det.
            double[] r0 = Multiply(CrossProduct(b, c), 1 / det);
            double[] r1 = Multiply(CrossProduct(c, a), 1 / det);
            double[] r2 = Multiply(CrossProduct(a, b), 1 / det);
            TransformDbl inv = new TransformDbl();
            inv.BasisX = new double[] { r0[0], r1[0], r2[0] };
            inv.BasisY = new double[] { r0[1], r1[1], r2[1] };
            inv.BasisZ = new double[] { r0[2], r1[2], r2[2] };
            inv.Origin = new double[] { -Dot(r0, t.Origin), -Dot(r1, t.Origin), -Dot(r2, t.Origin) };
            return inv;
        }

        /// <summary>
        /// The frame whose global point is outer's global point of inner's global point.
        /// </summary>
        public static TransformDbl CompositeTransform(TransformDbl outer, TransformDbl inner)
        {
            TransformDbl res = new TransformDbl();
            res.BasisX = Subtract(TransformSinglePt2Global(inner.BasisX, outer), outer.Origin);
            res.BasisY = Subtract(TransformSinglePt2Global(inner.BasisY, outer), outer.Origin);
            res.BasisZ = Subtract(TransformSinglePt2Global(inner.BasisZ, outer), outer.Origin);
            res.Origin = TransformSinglePt2Global(inner.Origin, outer);
            return res;
        }

        /// <summary>
        /// Whether p lies on the infinite line through a and b.
        /// </summary>
        public static bool IsPointOnLine(double[] a, double[] b, double[] p)
        {
            double[] dir = Subtract(b, a);
            double[] cross = CrossProduct(dir, Subtract(p, a));
            return Math.Sqrt(Dot(cross, cross)) <= EpsilonLength * Math.Sqrt(Dot(dir, dir));
        }

        /// <summary>
        /// A frame of the plane through origin with the normal: BasisZ along the normal, BasisX the
        /// global X (or Y, when the normal is along X) projected into the plane.
        /// </summary>
        public static TransformDbl GetAnyTransformOfPlane(double[] origin, double[] normal)
        {
            double[] z = GetUnitVector(normal);
            double[] x = Math.Abs(Math.Abs(z[0]) - 1.0) < 1e-6 ? new double[] { 0, 1, 0 } : new double[] { 1, 0, 0 };
            x = GetUnitVector(Subtract(x, Multiply(z, Dot(x, z))));
            TransformDbl t = new TransformDbl();
            t.Origin = new double[] { origin[0], origin[1], origin[2] };
            t.BasisX = x;
            t.BasisY = CrossProduct(z, x);
            t.BasisZ = z;
            return t;
        }

        /// <summary>
        /// The d of the plane a x + b y + c z + d = 0 through origin with the normal (a, b, c).
        /// </summary>
        public static double GetD(double[] origin, double[] normal)
        {
            return -Dot(normal, origin);
        }

        /// <summary>
        /// The angle between the two vectors, 0 to pi radians.
        /// </summary>
        public static double AngleBetween(double[] a, double[] b)
        {
            return Math.Acos(Math.Max(-1, Math.Min(1, Dot(a, b) / Math.Sqrt(Dot(a, a) * Dot(b, b)))));
        }

        public static double[] NewPoint(double x, double y, double z)
        {
            return new double[] { x, y, z };
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        public static double[] CrossProduct(double[] a, double[] b)
        {
            return new double[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        public static double[] Multiply(double[] a, double s)
        {
            return new double[] { a[0] * s, a[1] * s, a[2] * s };
        }

        public static double[] Subtract(double[] a, double[] b)
        {
            return new double[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
        }

        // Members the 2D bar-shape drawing calls.

        public const double EpsilonRadian = 1e-9;

        /// <summary>
        /// True when a and b differ by less than EpsilonLength.
        /// </summary>
        public static bool IsEqual(double a, double b)
        {
            return Math.Abs(a - b) < EpsilonLength;
        }

        public static double[] Add(double[] a, double[] b)
        {
            return new double[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
        }

        /// <summary>
        /// A new array: v divided by its length.
        /// </summary>
        public static double[] GetUnitVector(double[] v)
        {
            return Multiply(v, 1 / Math.Sqrt(Dot(v, v)));
        }

        /// <summary>
        /// v turned clockwise by angle radians about the z axis; z is kept. A negative angle turns
        /// anticlockwise.
        /// </summary>
        public static double[] RotateXYClockwise(double[] v, double angle)
        {
            return RotateXYAntiClockwise(v, -angle);
        }

        /// <summary>
        /// The point turned clockwise by angle radians about the centre, parallel to the XY plane;
        /// z is kept.
        /// </summary>
        public static double[] RotateXYClockwise(double[] pt, double[] center, double angle)
        {
            double[] v = RotateXYClockwise(Subtract(pt, center), angle);
            return new double[] { center[0] + v[0], center[1] + v[1], pt[2] };
        }

        /// <summary>
        /// v turned anticlockwise by angle radians about the z axis; z is kept.
        /// </summary>
        public static double[] RotateXYAntiClockwise(double[] v, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new double[] { v[0] * c - v[1] * s, v[0] * s + v[1] * c, v[2] };
        }
    }
}
