/*
 * A parametric section family type whose inherited Description holds a REXSectionParamDescription,
 * exposed through Parameters. CompareTo defers first to the base comparison and then to the type
 * name. Clone copies through the pattern constructor.
 */
using System;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_ParamSection : REXFamilyType_Section
    {
        #region constructors

        public REXFamilyType_ParamSection() : base()
        {
            this.Description = new REXSectionParamDescription();
            // Only the parameterless constructor marks the type certified; the named constructor
            // takes the caller's flag, and the copy constructor leaves the flag to the base.
            Certified = true;
        }
        public REXFamilyType_ParamSection(REXFamilyType_ParamSection pattern)
            : base(pattern)
        {
            this.Description = new REXSectionParamDescription(pattern.Parameters);
        }
        public REXFamilyType_ParamSection(String familyName, String typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
            this.Description = new REXSectionParamDescription();
        }
        protected REXFamilyType_ParamSection(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion constructors

        #region properties

        public override ECategoryType CategoryType
        {
            get { return ECategoryType.SECTION_PARAM; }
        }
        public REXSectionParamDescription Parameters
        {
            get { return this.Description as REXSectionParamDescription; }
            set { this.Description = value; }
        }

        #endregion properties
        #region functions

        /// <summary>
        /// The description's answer for this family's material and element type.
        /// </summary>
        public bool GetMaterialDependence()
        {
            return this.Parameters.GetMaterialDependence(this.Material, this.ElementType);
        }

        public override int CompareTo(object obj)
        {
            // Any non-zero base result is flattened to 1, so ordering by type name only happens
            // among items the base already reports as equal.
            if (base.CompareTo(obj) != 0) return 1;
            REXFamilyType_ParamSection element = obj as REXFamilyType_ParamSection;
            if (element == null) return 1;

            // string.CompareTo follows the current culture's rules, not ordinal character order.
            return this.TypeName.CompareTo(element.TypeName);
        }


        #endregion functions
        #region clone

        public override object Clone()
        {
            return new REXFamilyType_ParamSection(this);
        }

        #endregion
    }
}
