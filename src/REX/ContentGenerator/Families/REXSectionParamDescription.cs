using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace REX.ContentGenerator.Families
{
    /// <summary>
    /// A parametric section: its dimensions and the characteristics that follow from them.
    /// </summary>
    [Serializable()]
    public class REXSectionParamDescription : REXDescription
    {
        private REXSectionParamCharacteristics _Characteristics;
        private REXSectionParamDimensions _Dimensions;

        public REXSectionParamCharacteristics Characteristics
        {
            get { return _Characteristics; }
            set { _Characteristics = value; }
        }
        public REXSectionParamDimensions Dimensions
        {
            get { return _Dimensions; }
            set { _Dimensions = value; }
        }

        public REXSectionParamDescription()
        {
            Characteristics = new REXSectionParamCharacteristics();
            Dimensions = new REXSectionParamDimensions();
        }

        protected REXSectionParamDescription(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The base copy clones both parts.
        /// </summary>
        public REXSectionParamDescription(REXSectionParamDescription pattern)
            : base(pattern)
        {
        }

        /// <summary>
        /// Whether the section's values depend on the material: they do for any known material,
        /// since the mass follows from it.
        /// </summary>
        public bool GetMaterialDependence(EMaterial material, EElementType elementType)
        {
            return material != EMaterial.UNKNOWN;
        }

        public override Object Clone()
        {
            return new REXSectionParamDescription(this);
        }

        protected override List<string> GetPropertyStringList(long Version)
        {
            List<string> l = base.GetPropertyStringList(Version);
            l.Add("Characteristics");
            l.Add("Dimensions");
            return l;
        }
    }
}
