using System.Collections.Generic;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Revit;
using REX.ContentGenerator.Structure;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// The document's structural section types as database sections (SECTION_DB), and through its
    /// parametric-section factory as parametric ones (SECTION_PARAM). A database section's type is
    /// named after its name in the host (NAME_REVIT, else NAME) and carries its DIM fields.
    /// </summary>
    internal class RVTSectionFactory : RVTFamilySymbolFactory
    {
        private RVTSectionParamFactory _ParamFactory;

        public RVTSectionFactory(RvtConversionSettings settings)
            : base(settings)
        {
            _ParamFactory = new RVTSectionParamFactory(settings);
            _ParamFactory.EventElementGenerated += new ElementGenerated(OnElementGenerated);
        }

        public override RVTFamilyFactory GetFactory(ECategoryType category)
        {
            return category == ECategoryType.SECTION_PARAM ? _ParamFactory : this;
        }

        public override void InitList()
        {
            base.InitList();
            _ParamFactory.InitList();
        }

        public override bool OnClose()
        {
            _ParamFactory.OnClose();
            return base.OnClose();
        }

        public override void ResetFamilyBufor()
        {
            base.ResetFamilyBufor();
            _ParamFactory.ResetFamilyBufor();
        }

        public override REXDescription Recalculate(REXDescription desc, bool fromInterface, ECategoryType category, bool create_new)
        {
            return category == ECategoryType.SECTION_PARAM ? _ParamFactory.Recalculate(desc, fromInterface, category, create_new) : base.Recalculate(desc, fromInterface, category, create_new);
        }

        /// <summary>
        /// The names of the parametric section types for a parametric section, else of the
        /// database ones.
        /// </summary>
        public override List<string> GetExistingNames(REXFamilyType obj, bool type)
        {
            return obj != null && obj.CategoryType == ECategoryType.SECTION_PARAM ? _ParamFactory.GetExistingNames(obj, type) : base.GetExistingNames(obj, type);
        }

        /// <summary>
        /// SECTION_DB or SECTION_PARAM for a certified section type, else UNKNOWN.
        /// </summary>
        public override ECategoryType GetCategory(Element el)
        {
            ECategoryType category = base.GetCategory(el);
            return category != ECategoryType.UNKNOWN ? category : _ParamFactory.GetCategory(el);
        }

        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_DBSection();
        }

        protected override ECategoryType GetCategory()
        {
            return ECategoryType.SECTION_DB;
        }

        protected override string GetTypeName(REXFamilyType obj)
        {
            REXSectionDBProperties properties = ((REXSectionDBDescription)obj.Description).Description;
            return string.IsNullOrEmpty(properties.NAME_REVIT) ? properties.NAME : properties.NAME_REVIT;
        }

        protected override string GetFamilyFile(REXFamilyType obj)
        {
            return _Settings.GetTemplateFamilyFile(ECategoryType.SECTION_DB, ((REXSectionDBDescription)obj.Description).DBName);
        }

        /// <summary>
        /// The database and the section's name.
        /// </summary>
        protected override REXDBParams GetIdentity(REXFamilyType obj)
        {
            REXSectionDBDescription desc = (REXSectionDBDescription)obj.Description;
            REXDBParams identity = new REXDBParams();
            identity.SetParam("db", desc.DBName);
            identity.SetParam("NAME", desc.Description.NAME);
            return identity;
        }

        protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el)
        {
            REXSectionDBDescription desc = IsOwnSignature(source) ? (REXSectionDBDescription)GetUnCertifiedDescription(el) : null;
            if (desc != null)
            {
                desc.DBName = source.GetString("db");
                desc.Description.NAME = source.GetString("NAME");
            }
            return desc;
        }

        /// <summary>
        /// A section named as the type, with the type's DIM fields; null when the type has none.
        /// </summary>
        protected override REXDescription GetUnCertifiedDescription(Element el)
        {
            REXSectionDBDescription desc = new REXSectionDBDescription();
            desc.Description.NAME = el.Name;
            desc.Description.NAME_REVIT = el.Name;
            return TransferFields(desc, el, false) ? desc : null;
        }

        protected override List<BuiltInCategory> GetCategories4Binding(bool element)
        {
            return new List<BuiltInCategory>() { BuiltInCategory.OST_StructuralFraming, BuiltInCategory.OST_StructuralColumns };
        }
    }
}
