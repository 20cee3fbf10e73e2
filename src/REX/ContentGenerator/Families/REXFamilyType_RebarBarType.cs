/*
 * Wraps a REXRebarBarTypeDescription as a family type of category REBAR_BARTYPE, exposed typed
 * through Parameters. Two such types compare as 0 only when their Steel values and their BarSize
 * values both compare as equal.
 */
using Autodesk.Revit.DB;
using System;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_RebarBarType : REXFamilyType
    {
        public REXFamilyType_RebarBarType()
        {
            Description = new REXRebarBarTypeDescription();
        }

        public REXFamilyType_RebarBarType(REXFamilyType_RebarBarType pattern)
            : base(pattern)
        {
            // Replaces whatever the base copy constructor put in Description with a new bar type
            // description built from the pattern's.
            Description = new REXRebarBarTypeDescription(pattern.Parameters);
        }

        public REXFamilyType_RebarBarType(string familyName, string typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
            Description = new REXRebarBarTypeDescription();
        }

        protected REXFamilyType_RebarBarType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override ECategoryType CategoryType
        {
            get
            {
                return ECategoryType.REBAR_BARTYPE;
            }
        }

        public REXRebarBarTypeDescription Parameters
        {
            get
            {
                return Description as REXRebarBarTypeDescription;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Never calls the base comparison and never returns a negative value. In each inner
        /// CompareTo the receiver is the other object's value, and the first difference returns 1.
        /// </summary>
        public override int CompareTo(object obj)
        {
            REXFamilyType_RebarBarType pattern = obj as REXFamilyType_RebarBarType;
            if (pattern == null)
            {
                return 1;
            }
            if (pattern.Parameters.Steel.CompareTo(Parameters.Steel) != 0)
            {
                return 1;
            }
            if (pattern.Parameters.BarSize.CompareTo(Parameters.BarSize) != 0)
            {
                return 1;
            }
            return 0;
        }

        public override Object Clone()
        {
            return new REXFamilyType_RebarBarType(this);
        }
    }
}
