/*
 * Defines an abstract family type of category CUSTOM that leaves the description type, the custom
 * category name and Clone to subclasses. No constructor here assigns Description.
 */
using System;
using Autodesk.Revit.DB;
using REX.Common.ADO;
using REX.ContentGenerator.Converters;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public abstract class REXFamilyType_Custom : REXFamilyType
    {
        public abstract string CustomCategory { get; }

        public abstract override Object Clone();

        public REXFamilyType_Custom()
            : base()
        { }

        public REXFamilyType_Custom(REXFamilyType_Custom pattern)
            : base(pattern)
        { }

        protected REXFamilyType_Custom(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXFamilyType_Custom(string familyName, string typeName, EElementType category, bool certified, EMaterial mat)
            : base(familyName, typeName, category, certified, mat)
        { }

        /// <summary>
        /// Uses a cast rather than as, so a Description of another type throws
        /// InvalidCastException, while a null Description returns null.
        /// </summary>
        public REXCustomDescription CustomParameters
        {
            get
            {
                return (REXCustomDescription)Description;
            }
        }

        public override ECategoryType CategoryType
        {
            get
            {
                return ECategoryType.CUSTOM;
            }
        }
    }
}
