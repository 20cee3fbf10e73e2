/*
 * Bolt family type. Its public constructors put a REXBoltDescription in Description, and
 * Parameters exposes it as that type. Comparison requires both sides to be certified before
 * descriptions are compared. Cloning runs through the copy constructor.
 */
using System;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Family type for a bolt; its Description always holds a REXBoltDescription when built
    /// through these constructors.
    /// </summary>
    [Serializable()]
    public class REXFamilyType_Bolt : REXFamilyType
    {
        public REXFamilyType_Bolt()
        {
            Description = new REXBoltDescription();
        }

        public REXFamilyType_Bolt(REXFamilyType_Bolt pattern)
            : base(pattern)
        {
            // The base copy shares pattern's description. Replacing it with one built from
            // pattern.Parameters gives the copy its own.
            Description = new REXBoltDescription(pattern.Parameters);
        }

        protected REXFamilyType_Bolt(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public REXFamilyType_Bolt(string familyName, string typeName, EElementType category, bool Certified, EMaterial mat)
            : base(familyName, typeName, category, Certified, mat)
        {
            Description = new REXBoltDescription();
        }

        public override ECategoryType CategoryType
        {
            get
            {
                return ECategoryType.BOLT;
            }
        }

        public REXBoltDescription Parameters
        {
            get
            {
                // Through as, a Description of another type reads as null instead of throwing.
                return Description as REXBoltDescription;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// As for bolt grades, two bolts compare equal only when both are certified.
        /// </summary>
        public override int CompareTo(object obj)
        {
            REXFamilyType_Bolt pattern = obj as REXFamilyType_Bolt;
            if (pattern == null)
            {
                return 1;
            }
            // If either bolt is uncertified, the result is never 0, even when the descriptions are
            // equal.
            if (!pattern.Certified || !Certified)
            {
                return 1;
            }
            return base.CompareTo(obj);
        }

        public override object Clone()
        {
            // Cloning uses the copy constructor rather than the base member-wise clone, so the
            // description is rebuilt as a bolt description.
            return new REXFamilyType_Bolt(this);
        }
    }
}
