/*
 * Holds a bolt record as a REXDBDescription: a symbol, six double values and a boolean flag. It
 * offers the same construction paths as the bolt class description: empty, by database name, by
 * copy, from a collection with directory and name, or by deserialization. Clone always goes
 * through the copy constructor, and GetPropertyStringList adds the eight property names declared
 * here to the base list.
 */
using System;
using System.Collections.Generic;
using REX.Common.ADO;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXBoltDescription : REXDBDescription
    {
        /// <summary>
        /// Backing fields carry no checks; zero, negative or unset values pass through unchanged,
        /// and unset doubles read as 0.
        /// </summary>
        private string _Symbol;
        private double _Diameter;
        private double _HeadDiag;
        private double _HeadHeight;
        private double _Key;
        private double _ThreadPitch;
        private double _SectionEff;
        private bool _IsPreStressed;

        public string Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {
                _Symbol = value;
            }
        }

        public double Diameter
        {
            get
            {
                return _Diameter;
            }
            set
            {
                _Diameter = value;
            }
        }

        public double HeadDiag
        {
            get
            {
                return _HeadDiag;
            }
            set
            {
                _HeadDiag = value;
            }
        }

        public double HeadHeight
        {
            get
            {
                return _HeadHeight;
            }
            set
            {
                _HeadHeight = value;
            }
        }

        public double Key
        {
            get
            {
                return _Key;
            }
            set
            {
                _Key = value;
            }
        }

        public double ThreadPitch
        {
            get
            {
                return _ThreadPitch;
            }
            set
            {
                _ThreadPitch = value;
            }
        }

        public double SectionEff
        {
            get
            {
                return _SectionEff;
            }
            set
            {
                _SectionEff = value;
            }
        }

        public bool IsPreStressed
        {
            get
            {
                return _IsPreStressed;
            }
            set
            {
                _IsPreStressed = value;
            }
        }

        public REXBoltDescription()
            : base()
        {
        }

        protected REXBoltDescription(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXBoltDescription(string dbName)
            : base(dbName)
        {
        }

        /// <summary>
        /// Sets no field itself, so copying Symbol, Diameter and the rest depends entirely on the
        /// base constructor.
        /// </summary>
        public REXBoltDescription(REXBoltDescription pattern)
            : base(pattern)
        {
        }

        /// <summary>
        /// DBName and Directory are set after the base constructor has consumed the collection, so
        /// the explicit arguments win over any values it assigned.
        /// </summary>
        public REXBoltDescription(string dir, string dbname, REX.Common.ADO.DTableDataObjectCollection col)
            : base(col)
        {
            DBName = dbname;
            Directory = dir;
        }

        /// <summary>
        /// Returns a new instance through the copy constructor, so a clone gets exactly what that
        /// constructor copies.
        /// </summary>
        public override object Clone()
        {
            return new REXBoltDescription(this);
        }


        /// <summary>
        /// Keeps the base names first and appends the eight local ones in declaration order, for
        /// the same Version passed in.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> props = base.GetPropertyStringList(Version);
            props.AddRange(new string[] { "Symbol", "Diameter", 
                                            "HeadDiag", "HeadHeight", "Key", "ThreadPitch","SectionEff","IsPreStressed" });

            return props;
        }
    }
}
