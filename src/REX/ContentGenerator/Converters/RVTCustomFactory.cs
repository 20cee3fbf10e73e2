using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using REX.Common.ADO;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Revit;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// The types of one host category as families of a caller's custom category, over the field
    /// parameters and templates the settings loaded under its name. A type is made from the
    /// template named as the description's type (GetTypeName), found by the identity fields and
    /// carries the category's double fields as parameters; its identity data holds all values.
    /// </summary>
    internal class RVTCustomFactory<T_REXFamilyType, T_REXDescription> : RVTFamilySymbolFactory
        where T_REXFamilyType : new() where T_REXDescription : new()
    {
        private BuiltInCategory _Category;
        private string _Name;

        public RVTCustomFactory(BuiltInCategory category, string name, RvtConversionSettings settings)
            : base(settings)
        {
            _Category = category;
            _Name = name;
        }

        protected override string GetFieldCategory()
        {
            return _Name;
        }

        protected override REXFamilyType CreateNewREXFamily()
        {
            return new T_REXFamilyType() as REXFamilyType;
        }

        protected override ECategoryType GetCategory()
        {
            return ECategoryType.CUSTOM;
        }

        /// <summary>
        /// The family's type name, or else the description's.
        /// </summary>
        protected override string GetTypeName(REXFamilyType obj)
        {
            return obj.TypeName != "" ? obj.ClearedName : ((REXCustomDescription)obj.Description).GetTypeName();
        }

        protected override bool IsElementOf(RVTFamilyCompositeLevel<FamilySymbol> listed, REXFamilyType obj)
        {
            return ((REXCustomDescription)obj.Description).IsOfSameIdentity((REXCustomDescription)listed.FamilyRvtREX.FamilyREX.Description, _Settings, _Name);
        }

        /// <summary>
        /// The family file of the template named as the description's type, in the templates'
        /// folder; "" when there is none.
        /// </summary>
        protected override string GetFamilyFile(REXFamilyType obj)
        {
            CompositeLevel templates = _Settings.GetCustomTemplates(_Name);
            CompositeLevel template = templates != null ? templates.GetChildOfName(((REXCustomDescription)obj.Description).GetTypeName()) : null;
            return template != null ? Path.Combine(templates.GetAttributeString("directory"), template.GetAttributeString("family")) : "";
        }

        protected override REXDBParams GetIdentity(REXFamilyType obj)
        {
            return obj.Description.GetDBParams(true, true);
        }

        /// <summary>
        /// The values of the identity data, then the double fields of the type.
        /// </summary>
        protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el)
        {
            if (!IsOwnSignature(source))
            {
                return null;
            }
            REXDescription desc = new T_REXDescription() as REXDescription;
            foreach (DTableDataObject o in source.ParamsCollection.DataList)
            {
                desc.SetValue(o.column, o.data);
            }
            return TransferFields(desc, el, false) ? desc : null;
        }

        protected override REXDescription GetUnCertifiedDescription(Element el)
        {
            REXDescription desc = new T_REXDescription() as REXDescription;
            return TransferFields(desc, el, false) ? desc : null;
        }

        protected override List<BuiltInCategory> GetCategories4Binding(bool element)
        {
            return new List<BuiltInCategory>() { _Category };
        }
    }
}
