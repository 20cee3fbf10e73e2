/*
 * Holds a bolt class record as a REXDBDescription: a symbol, three double values and a flag. It
 * can be built empty, from a database name, from another instance, from a data collection with a
 * directory and name, or by deserialization. Clone goes through the copy constructor.
 * GetPropertyStringList extends the base name list with the five property names declared here.
 */
using System;
using System.Collections.Generic;
using REX.Common.ADO;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXBoltClassDescription : REXDBDescription
    {
        /// <summary>
        /// Backing fields are not validated, so any double, including zero or a negative value, is
        /// stored as given.
        /// </summary>
        private string _Symbol;
        private double _TensRes;
        private double _ElastLim;
        private double _PlastLim;
        private bool _IsHR;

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

        public double TensRes
        {
            get
            {
                return _TensRes;
            }
            set
            {
                _TensRes = value;
            }
        }

        public double ElastLim
        {
            get
            {
                return _ElastLim;
            }
            set
            {
                _ElastLim = value;
            }
        }

        public double PlastLim
        {
            get
            {
                return _PlastLim;
            }
            set
            {
                _PlastLim = value;
            }
        }

        public bool IsHR
        {
            get
            {
                return _IsHR;
            }
            set
            {
                _IsHR = value;
            }
        }

        public REXBoltClassDescription()
            : base()
        {
        }

        protected REXBoltClassDescription(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXBoltClassDescription(string dbName)
            : base(dbName)
        {
        }

        /// <summary>
        /// Assigns no field of its own, so whatever Symbol and the other values the copy receives
        /// come from the base constructor.
        /// </summary>
        public REXBoltClassDescription(REXBoltClassDescription pattern)
            : base(pattern)
        {
        }

        /// <summary>
        /// The base constructor runs first with the collection, and DBName and Directory are
        /// assigned after it, so these two arguments replace anything the base set for them.
        /// </summary>
        public REXBoltClassDescription(string dir, string dbname, REX.Common.ADO.DTableDataObjectCollection col)
            : base(col)
        {
            DBName = dbname;
            Directory = dir;
        }

        public override object Clone()
        {
            return new REXBoltClassDescription(this);
        }


        /// <summary>
        /// Returns the base list for Version with the five names appended in declaration order; the
        /// strings match the property names character for character.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> props = base.GetPropertyStringList(Version);

            props.AddRange(new string[] { "Symbol", "TensRes", "ElastLim","PlastLim","IsHR"});

            return props;
        }
    }
}
