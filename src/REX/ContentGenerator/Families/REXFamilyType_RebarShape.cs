/*
 * Wraps a REXRebarShapeDescription as a family type of category REBAR_SHAPE, exposed typed through
 * Parameters. As with bolt classes, CompareTo defers to the base only when both sides are
 * certified shape types.
 */
using Autodesk.Revit.DB;
using System;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_RebarShape : REXFamilyType
    {
        public REXFamilyType_RebarShape()
        {
            Description = new REXRebarShapeDescription();
            // Only the parameterless constructor forces the type to certified. The named
            // constructor takes the certified argument, and the copy constructor keeps what the
            // base sets.
            Certified = true;
        }

        public REXFamilyType_RebarShape(REXFamilyType_RebarShape pattern)
            : base(pattern)
        {
            // Builds a new shape description from the pattern's, so a change to the copy's hooks
            // or dimensions leaves the pattern untouched.
            Description = new REXRebarShapeDescription(pattern.Parameters);
        }

        public REXFamilyType_RebarShape(string familyName, string typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
            Description = new REXRebarShapeDescription();
        }

        protected REXFamilyType_RebarShape(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override ECategoryType CategoryType
        {
            get
            {
                return ECategoryType.REBAR_SHAPE;
            }
        }

        public REXRebarShapeDescription Parameters
        {
            get
            {
                return Description as REXRebarShapeDescription;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// A different type, or either side uncertified, returns 1 regardless of call order; only
        /// two certified shapes reach the base comparison.
        /// </summary>
        public override int CompareTo(object obj)
        {
            REXFamilyType_RebarShape pattern = obj as REXFamilyType_RebarShape;
            if (pattern == null)
            {
                return 1;
            }
            if (!pattern.Certified || !Certified)
            {
                return 1;
            }
            else
            {
                return base.CompareTo(obj);
            }
        }

        public override Object Clone()
        {
            return new REXFamilyType_RebarShape(this);
        }
    }
}
