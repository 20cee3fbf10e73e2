using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Revit;

namespace REX.ContentGenerator.Structure
{
    /// <summary>
    /// The document's structural section types as parametric sections (SECTION_PARAM): a type is
    /// named after its dimensions in mm ("300 x 500") and carries the dimension fields.
    /// </summary>
    internal class RVTSectionParamFactory : RVTFamilySymbolFactory
    {
        public RVTSectionParamFactory(RvtConversionSettings settings)
            : base(settings)
        {
        }

        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_ParamSection();
        }

        protected override ECategoryType GetCategory()
        {
            return ECategoryType.SECTION_PARAM;
        }

        /// <summary>
        /// b x h in mm, from the family's values in host units.
        /// </summary>
        protected override string GetTypeName(REXFamilyType obj)
        {
            REXSectionParamDimensions dims = ((REXSectionParamDescription)Recalculate(obj.Description, true, ECategoryType.SECTION_PARAM, true)).Dimensions;
            return string.Format(CultureInfo.InvariantCulture, "{0:0.#} x {1:0.#}", dims.b * 1000, dims.h * 1000);
        }

        protected override string GetFamilyFile(REXFamilyType obj)
        {
            return _Settings.GetTemplateFamilyFile(ECategoryType.SECTION_PARAM, "");
        }

        /// <summary>
        /// None: a parametric section is known by its dimensions.
        /// </summary>
        protected override REXDBParams GetIdentity(REXFamilyType obj)
        {
            return new REXDBParams();
        }

        protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el)
        {
            return IsOwnSignature(source) ? GetUnCertifiedDescription(el) : null;
        }

        /// <summary>
        /// The type's dimension fields; null when it lacks one.
        /// </summary>
        protected override REXDescription GetUnCertifiedDescription(Element el)
        {
            REXSectionParamDescription desc = new REXSectionParamDescription();
            return TransferFields(desc, el, false) ? desc : null;
        }

        protected override List<BuiltInCategory> GetCategories4Binding(bool element)
        {
            return new List<BuiltInCategory>() { BuiltInCategory.OST_StructuralFraming, BuiltInCategory.OST_StructuralColumns };
        }
    }
}
