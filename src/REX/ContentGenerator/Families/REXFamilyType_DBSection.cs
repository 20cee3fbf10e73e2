/*
 * A database-backed section family type: its inherited Description starts as a
 * REXSectionDBDescription, and Parameters exposes it with that concrete type. Comparison chooses
 * between two rules. When either item is neither certified nor mapped, it orders by the Revit
 * name; otherwise it only tests whether the name and three dimensions match. Clone goes through
 * the copy constructor.
 */
using System;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_DBSection : REXFamilyType_Section
    {
        #region constructors

        public REXFamilyType_DBSection() : base()
        {
            this.Description = new REXSectionDBDescription();
        }
        public REXFamilyType_DBSection(REXFamilyType_DBSection pattern) : base(pattern)
        {
            // Builds a new description from the pattern's Parameters, so the copy and the pattern
            // hold separate description objects.
            this.Description = new REXSectionDBDescription(pattern.Parameters);
        }
        public REXFamilyType_DBSection(String familyName, String typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
            this.Description = new REXSectionDBDescription();
        }
        protected REXFamilyType_DBSection(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion constructors

        #region properties

        public override ECategoryType CategoryType
        {
            get { return ECategoryType.SECTION_DB; }
        }
        public REXSectionDBDescription Parameters
        {
            // The as cast yields null if Description was replaced by another description type, so
            // Parameters can return null.
            get { return this.Description as REXSectionDBDescription; }
            set { this.Description = value; }
        }

        #endregion properties
        #region functions

        public override int CompareTo(object obj)
        {
            REXFamilyType_DBSection element = obj as REXFamilyType_DBSection;
            if (element == null) return 1;

                // && binds tighter than ||, so this reads as (element uncertified and unmapped) or
                // (this uncertified and unmapped).
                if (!element.Certified && !element.Mapped || !this.Certified && !this.Mapped)
                {
                    return this.Parameters.Description.NAME_REVIT.CompareTo(element.Parameters.Description.NAME_REVIT);
                }
                // Past the name branch, a mismatch in NAME or DIM1 to DIM3 returns 1 whichever
                // side is larger, so only zero versus non-zero carries meaning here.
                if (this.Parameters.Description.NAME.CompareTo(element.Parameters.Description.NAME) != 0)
                    return 1;
                if (this.Parameters.Description.DIM1.CompareTo(element.Parameters.Description.DIM1) != 0)
                    return 1;
                if (this.Parameters.Description.DIM2.CompareTo(element.Parameters.Description.DIM2) != 0)
                    return 1;
                if (this.Parameters.Description.DIM3.CompareTo(element.Parameters.Description.DIM3) != 0)
                    return 1;
            

            return 0;
        }

        #endregion functions
        #region clone

        public override object Clone()
        {
            return new REXFamilyType_DBSection(this);
        }

        #endregion clone
    }
}
