using System;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// Base of every family type: its names, element type, material, certification and the
    /// description that holds its values.
    /// </summary>
    [Serializable()]
    public abstract class REXFamilyType : ISerializable, ICloneable, IComparable
    {
        #region fields

        private string _FamilyName = "";
        private string _TypeName = "";
        private EElementType _ElementType;
        private EMaterial _Material;
        private bool _Certified;
        private bool _Mapped;
        private REXDescription _Description;
        private object _Element;

        /// <summary>
        /// The characters a host refuses in a name.
        /// </summary>
        internal static readonly char[] InvalidNameChars = "{}[]:;|<>?`~\\".ToCharArray();

        #endregion
        #region properties

        public string FamilyName
        {
            get { return _FamilyName; }
            set { _FamilyName = value; }
        }
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        public EElementType ElementType
        {
            get { return _ElementType; }
            set { _ElementType = value; }
        }
        public EMaterial Material
        {
            get { return _Material; }
            set { _Material = value; }
        }
        public bool Certified
        {
            get { return _Certified; }
            set { _Certified = value; }
        }
        /// <summary>
        /// Set when the family was found through an alias map.
        /// </summary>
        public bool Mapped
        {
            get { return _Mapped; }
            internal set { _Mapped = value; }
        }
        public REXDescription Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        /// <summary>
        /// The host element the family was read from or found for; null on the library side.
        /// </summary>
        public object Element
        {
            get { return _Element; }
            set { _Element = value; }
        }
        /// <summary>
        /// The type name without the characters a host refuses in names.
        /// </summary>
        public string ClearedName
        {
            get { return string.Concat(_TypeName.Split(InvalidNameChars)).Trim(); }
        }
        /// <summary>
        /// A type of no built-in category reports UNKNOWN.
        /// </summary>
        public virtual ECategoryType CategoryType
        {
            get { return ECategoryType.UNKNOWN; }
        }

        #endregion
        #region constructors

        public REXFamilyType()
        {
        }

        /// <summary>
        /// Copies names, element type, material and flags. The description is shared until the
        /// subclass replaces it with its own copy.
        /// </summary>
        public REXFamilyType(REXFamilyType pattern)
        {
            _FamilyName = pattern._FamilyName;
            _TypeName = pattern._TypeName;
            _ElementType = pattern._ElementType;
            _Material = pattern._Material;
            _Certified = pattern._Certified;
            _Mapped = pattern._Mapped;
            _Description = pattern._Description;
            _Element = pattern._Element;
        }

        public REXFamilyType(string familyName, string typeName, EElementType category, bool certified, EMaterial mat)
        {
            _FamilyName = familyName;
            _TypeName = typeName;
            _ElementType = category;
            _Certified = certified;
            _Material = mat;
        }

        protected REXFamilyType(SerializationInfo info, StreamingContext context)
        {
            _FamilyName = info.GetString("FamilyName");
            _TypeName = info.GetString("TypeName");
            _ElementType = (EElementType)info.GetValue("ElementType", typeof(EElementType));
            _Material = (EMaterial)info.GetValue("Material", typeof(EMaterial));
            _Certified = info.GetBoolean("Certified");
            _Description = (REXDescription)info.GetValue("Description", typeof(REXDescription));
        }

        #endregion
        #region interfaces

        /// <summary>
        /// A member-wise copy with its own clone of the description.
        /// </summary>
        public virtual object Clone()
        {
            REXFamilyType copy = (REXFamilyType)MemberwiseClone();
            if (_Description != null)
            {
                copy._Description = (REXDescription)_Description.Clone();
            }
            return copy;
        }

        /// <summary>
        /// 0 when both descriptions are equal; another object or a missing description gives 1.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            REXFamilyType other = obj as REXFamilyType;
            if (other == null || _Description == null)
            {
                return 1;
            }
            return _Description.CompareTo(other._Description);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FamilyName", _FamilyName);
            info.AddValue("TypeName", _TypeName);
            info.AddValue("ElementType", _ElementType);
            info.AddValue("Material", _Material);
            info.AddValue("Certified", _Certified);
            info.AddValue("Description", _Description, typeof(REXDescription));
        }

        #endregion
    }
}
