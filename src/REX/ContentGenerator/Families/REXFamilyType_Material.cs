/*
 * Wraps a REXMaterialDBDescription as a family type of category MATERIAL, exposed typed through
 * Parameters. Material types are ordered by material name alone, and copies receive a new
 * description built from the source's.
 */
using Autodesk.Revit.DB;
using System;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_Material : REXFamilyType
    {
        public REXFamilyType_Material()
        {
            Description = new REXMaterialDBDescription();
        }

        public REXFamilyType_Material(REXFamilyType_Material pattern)
            : base(pattern)
        {
            // Overrides the Description left by the base copy constructor with a new material
            // description copied from the pattern's, so the two types do not share one.
            Description = new REXMaterialDBDescription(pattern.Parameters);
        }

        protected REXFamilyType_Material(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXFamilyType_Material(string familyName, string typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
            Description = new REXMaterialDBDescription();
        }

        public override ECategoryType CategoryType
        {
            get
            {
                return ECategoryType.MATERIAL;
            }
        }

        public REXMaterialDBDescription Parameters
        {
            get
            {
                return Description as REXMaterialDBDescription;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Orders by material name with string.CompareTo, which is culture-sensitive, and ignores
        /// certification, database name and characteristics. Any obj that is not a material type
        /// returns 1. Parameters and its Description are dereferenced without checks on both sides,
        /// but the parameterless and named constructors create both.
        /// </summary>
        public override int CompareTo(object obj)
        {
            REXFamilyType_Material pattern = obj as REXFamilyType_Material;
            if (pattern == null)
            {
                return 1;
            }
            return Parameters.Description.NAME.CompareTo(pattern.Parameters.Description.NAME);
        }

        public override Object Clone()
        {
            return new REXFamilyType_Material(this);
        }
    }
}
