/*
 * A rebar hook family type whose inherited Description holds a REXRebarHookDescription, exposed
 * through Parameters and reported under the REBAR_HOOK category. Every public constructor installs
 * a fresh description. The copy constructor builds it from the pattern's Parameters, and Clone
 * goes through that copy constructor.
 */
using System;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_RebarHook : REXFamilyType
    {
        #region constructors

        public REXFamilyType_RebarHook() : base()
        {
            Description = new REXRebarHookDescription();
        }
        public REXFamilyType_RebarHook(REXFamilyType_RebarHook pattern) : base(pattern)
        {
            Description = new REXRebarHookDescription(pattern.Parameters);
        }
        public REXFamilyType_RebarHook(String familyName, String typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
            Description = new REXRebarHookDescription();
        }
        protected REXFamilyType_RebarHook(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion constructors

        #region properties

        public override ECategoryType CategoryType
        {
            get { return ECategoryType.REBAR_HOOK; }
        }
        public REXRebarHookDescription Parameters
        {
            // The as cast returns null if Description holds a different description type.
            get { return this.Description as REXRebarHookDescription; }
            set { this.Description = value; }
        }

        #endregion properties
        #region clone

        public override object Clone()
        {
            return new REXFamilyType_RebarHook(this);
        }

        #endregion
    }
}
