/*
 * Holds the fourteen double values of a rebar shape, named by single letters, as a REXDescription.
 * It can be built empty, copied, or loaded from a data collection, a DataRow, a REXDBParams or a
 * serialization stream. GetPropertyStringList returns the same fourteen names for every version.
 * REXRebarShapeDescription uses this block in its CompareTo and, with identity turned off, for its
 * characteristic database parameters.
 */
using System;
using System.Collections.Generic;
using REX.Common.ADO;
using System.Data;
using System.Data.OleDb;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXRebarShapeDimensions : REXDescription
    {
        /// <summary>
        /// Backing fields default to 0, so an unset value reads as zero. The letters declared are A
        /// to H, then J, K, L, R, Z and O.
        /// </summary>
        private double _A;
        private double _B;
        private double _C;
        private double _D;
        private double _E;
        private double _F;
        private double _G;
        private double _H;
        private double _J;
        private double _K;
        private double _L;
        private double _R;
        private double _Z;
        private double _O;

        public double A
        {
            get
            {
                return _A;
            }
            set
            {
                _A = value;
            }
        }

        public double B
        {
            get
            {
                return _B;
            }
            set
            {
                _B = value;
            }
        }

        public double C
        {
            get
            {
                return _C;
            }
            set
            {
                _C = value;
            }
        }

        public double D
        {
            get
            {
                return _D;
            }
            set
            {
                _D = value;
            }
        }

        public double E
        {
            get
            {
                return _E;
            }
            set
            {
                _E = value;
            }
        }

        public double F
        {
            get
            {
                return _F;
            }
            set
            {
                _F = value;
            }
        }

        public double G
        {
            get
            {
                return _G;
            }
            set
            {
                _G = value;
            }
        }

        public double H
        {
            get
            {
                return _H;
            }
            set
            {
                _H = value;
            }
        }

        public double J
        {
            get
            {
                return _J;
            }
            set
            {
                _J = value;
            }
        }

        public double K
        {
            get
            {
                return _K;
            }
            set
            {
                _K = value;
            }
        }

        public double L
        {
            get
            {
                return _L;
            }
            set
            {
                _L = value;
            }
        }

        public double R
        {
            get
            {
                return _R;
            }
            set
            {
                _R = value;
            }
        }

        public double Z
        {
            get
            {
                return _Z;
            }
            set
            {
                _Z = value;
            }
        }

        public double O
        {
            get
            {
                return _O;
            }
            set
            {
                _O = value;
            }
        }

        /// <summary>
        /// Leaves all fourteen values at 0.
        /// </summary>
        public REXRebarShapeDimensions()
        { }

        protected REXRebarShapeDimensions(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Passes pattern to the base copy constructor and copies no field itself.
        /// </summary>
        public REXRebarShapeDimensions(REXRebarShapeDimensions pattern)
            : base(pattern)
        { }

        /// <summary>
        /// This constructor and the DataRow one hand their source to the matching base constructor
        /// and read nothing themselves.
        /// </summary>
        public REXRebarShapeDimensions(REX.Common.ADO.DTableDataObjectCollection pattern)
            : base(pattern)
        { }

        public REXRebarShapeDimensions(DataRow pattern)
            : base(pattern)
        { }

        /// <summary>
        /// Internal, so only code in the same assembly builds dimensions from database parameters.
        /// </summary>
        internal REXRebarShapeDimensions(REXDBParams dbdesc)
            : base(dbdesc)
        { }

        /// <summary>
        /// Ignores Version and builds a new list on each call without any base names. The order
        /// follows declaration order, which ends Z then O, not alphabetical order.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            return new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H", "J", "K", "L", "R", "Z", "O" };
        }

        /// <summary>
        /// Returns a new instance through the copy constructor, so the clone shares no object with
        /// the source.
        /// </summary>
        public override Object Clone()
        {
            return new REXRebarShapeDimensions(this);
        }
    }
}
