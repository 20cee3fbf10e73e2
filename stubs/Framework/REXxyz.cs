// Framework replacement (stubs/): stands in for the maker's REX.Common.Geometry point and vector
// class. Only the members the library calls.
using System;

namespace REX.Common.Geometry
{
    /// <summary>
    /// A point or vector with three coordinates. It is a reference type: methods that return a
    /// vector return a new object.
    /// </summary>
    public class REXxyz
    {
        public double x;
        public double y;
        public double z;

        public REXxyz()
        {
        }

        public REXxyz(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public REXxyz(double[] xyz)
            : this(xyz[0], xyz[1], xyz[2])
        {
        }

        public REXxyz(REXxyz pattern)
            : this(pattern.x, pattern.y, pattern.z)
        {
        }

        public static REXxyz operator -(REXxyz a, REXxyz b)
        {
            return new REXxyz(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static REXxyz operator +(REXxyz a, REXxyz b)
        {
            return new REXxyz(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>
        /// this - b.
        /// </summary>
        public REXxyz Subtract(REXxyz b)
        {
            return this - b;
        }

        public double GetLength()
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// The cross product a x b.
        /// </summary>
        public static REXxyz operator *(REXxyz a, REXxyz b)
        {
            return a.CrossProduct(b);
        }

        /// <summary>
        /// The cross product this x b.
        /// </summary>
        public REXxyz CrossProduct(REXxyz b)
        {
            return new REXxyz(REXGeometry.CrossProduct(getDblArray(), b.getDblArray()));
        }

        /// <summary>
        /// A new vector of length 1 in this vector's direction.
        /// </summary>
        public REXxyz GetUnitVector()
        {
            return new REXxyz(REXGeometry.GetUnitVector(getDblArray()));
        }

        /// <summary>
        /// A new array {x, y, z}.
        /// </summary>
        public double[] getDblArray()
        {
            return new double[] { x, y, z };
        }
    }
}
