/*
 * Holds a material's naming data, three strings and two integers, as a REXDescription nested
 * inside REXMaterialDBDescription. Its NAME is what that class forwards, writes as an identity
 * parameter and puts in its identity composite, and it is also what the material family type
 * orders by. Construction paths mirror those of REXMaterialCharacteristics, each handing its
 * source to the base constructor.
 */
using System;
using System.Collections.Generic;
using REX.Common.ADO;
using System.Data;
using System.Data.OleDb;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXMaterialProperties : REXDescription
    {
        /// <summary>
        /// The strings start empty rather than null, so a new instance has an empty NAME that
        /// compares and concatenates without null checks; the two integers start at 0.
        /// </summary>
        private string _NAME = "";
        private string _SECOND_NAME = "";
        private string _DESCRIPTION = "";
        private int _THERM;
        private int _RE_CODE;

        public string NAME
        {
            get
            {
                return _NAME;
            }
            set
            {
                _NAME = value;
            }
        }

        public string SECOND_NAME
        {
            get
            {
                return _SECOND_NAME;
            }
            set
            {
                _SECOND_NAME = value;
            }
        }

        public string DESCRIPTION
        {
            get
            {
                return _DESCRIPTION;
            }
            set
            {
                _DESCRIPTION = value;
            }
        }

        public int THERM
        {
            get
            {
                return _THERM;
            }
            set
            {
                _THERM = value;
            }
        }

        public int RE_CODE
        {
            get
            {
                return _RE_CODE;
            }
            set
            {
                _RE_CODE = value;
            }
        }

        public REXMaterialProperties()
        { }

        protected REXMaterialProperties(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Copies no field itself; the base copy constructor is the only source of the copied
        /// values.
        /// </summary>
        public REXMaterialProperties(REXMaterialProperties pattern)
            : base(pattern)
        { }

        public REXMaterialProperties(REX.Common.ADO.DTableDataObjectCollection pattern)
            : base(pattern)
        { }

        public REXMaterialProperties(DataRow pattern)
            : base(pattern)
        { }

        internal REXMaterialProperties(REXDBParams dbdesc)
            : base(dbdesc)
        { }

        /// <summary>
        /// Returns a new list of the five names on every call, for every Version, with no base
        /// names.
        /// </summary>
        protected override List<string> GetPropertyStringList(long Version)
        {
            return new List<string>() { "NAME", "SECOND_NAME", "DESCRIPTION", "THERM", "RE_CODE" };
        }

        public override Object Clone()
        {
            return new REXMaterialProperties(this);
        }
    }
}
