/*
 * Wraps a REXBoltClassDescription as a family type of category BOLT_CLASS. The description is kept
 * in the inherited Description and exposed typed through Parameters. Copies get a fresh
 * description built from the source's, and CompareTo reaches the base comparison only when both
 * sides are certified bolt class types.
 */
using Autodesk.Revit.DB;
using System;

namespace REX.ContentGenerator.Families
{
    [Serializable()]
    public class REXFamilyType_BoltClass : REXFamilyType
    {
        public REXFamilyType_BoltClass()
        {
            Description = new REXBoltClassDescription();
        }

        public REXFamilyType_BoltClass(REXFamilyType_BoltClass pattern)
            : base(pattern)
        {
            // Replaces the Description set by the base copy constructor with a new one built from
            // the pattern's, so the copy does not hold the pattern's description object.
            Description = new REXBoltClassDescription(pattern.Parameters);
        }

        /// <summary>
        /// Assigns no Description, unlike the other constructors here.
        /// </summary>
        protected REXFamilyType_BoltClass(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXFamilyType_BoltClass(string familyName, string typeName, EElementType category, bool Certified, EMaterial mat)
            : base(familyName, typeName, category, Certified, mat)
        {
            Description = new REXBoltClassDescription();
        }

        public override ECategoryType CategoryType
        {
            get
            {
                return ECategoryType.BOLT_CLASS;
            }
        }

        /// <summary>
        /// The getter uses as, so it returns null when Description holds a different type.
        /// </summary>
        public REXBoltClassDescription Parameters
        {
            get
            {
                return Description as REXBoltClassDescription;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Returns 1 for a different type and whenever either side is uncertified, in both call
        /// orders, so an uncertified type never compares as 0 here.
        /// </summary>
        public override int CompareTo(object obj)
        {
            REXFamilyType_BoltClass pattern = obj as REXFamilyType_BoltClass;
            if (pattern == null)
            {
                return 1;
            }
            if (!pattern.Certified || !Certified)
            {
                return 1;
            }
            return base.CompareTo(obj);
        }

        public override object Clone()
        {
            return new REXFamilyType_BoltClass(this);
        }
    }
}
