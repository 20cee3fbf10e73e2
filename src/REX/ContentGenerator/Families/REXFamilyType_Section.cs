/*
 * Shared base for the section family types; it adds no members, and each constructor only forwards
 * to the matching REXFamilyType constructor.
 */
using System;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_Section : REXFamilyType
    {
        #region constructors

        public REXFamilyType_Section() : base()
        {
        }
        public REXFamilyType_Section(String familyName, String typeName, EElementType category, bool certified, EMaterial material)
            : base(familyName, typeName, category, certified, material)
        {
        }
        public REXFamilyType_Section(REXFamilyType_Section pattern) : base(pattern)
        {
        }
        /// <summary>
        /// The DB and parametric section types chain their serialization constructors through this
        /// one.
        /// </summary>
        protected REXFamilyType_Section(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion constructors
    }
}
