using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// The document's materials as library materials: a material is found by the library
    /// material's NAME and made with its characteristics in its structural property set.
    /// </summary>
    internal class RVTMaterialFactory : RVTFamilyFactory
    {
        private RVTMaterialPropertySetFactory _PropertySetFactory;
        private CompositeLevel _Materials = new CompositeLevel(null, "", "");

        public RVTMaterialFactory(RvtConversionSettings settings, RVTMaterialPropertySetFactory propertySetFactory)
            : base(settings)
        {
            _PropertySetFactory = propertySetFactory;
            new CompositeLevel(_Materials, "", "Materials");
        }

        public RVTMaterialPropertySetFactory GetPropertySetFactory()
        {
            return _PropertySetFactory;
        }

        public override void InitList()
        {
            _Materials.GetChildOfName("Materials").Clear();
            base.InitList();
        }

        public override Type[] GetRevitTypesForInit()
        {
            return new Type[] { typeof(Material) };
        }

        public override List<string> GetExistingNames(REXFamilyType obj, bool type)
        {
            return GetExistingNames<Material>(_Materials);
        }

        public override Element GetElement4ParamIdentity(Element el)
        {
            return el as Material;
        }

        public override bool AddElement2FamList(Element el)
        {
            return el is Material && AddElement2FamList(el, GetFamily(el, ECategoryType.MATERIAL, true), true);
        }

        public override bool AddElement2FamList(Element el, REXFamilyType ft, bool addToDict)
        {
            Material material = el as Material;
            if (material == null || ft == null)
            {
                return false;
            }
            new RVTFamilyCompositeLevel<Material>(_Materials.GetChildOfName("Materials"), "Material", material.Name, new REXFamilyRvtFamily<Material>(material, ft));
            if (addToDict)
            {
                AddFamily2ProjectDictionary(el, el, ft);
            }
            return true;
        }

        protected override string GetFamilyName(Element el)
        {
            return "";
        }

        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_Material();
        }

        protected override ECategoryType GetCategory()
        {
            return ECategoryType.MATERIAL;
        }

        protected override EMaterial GetMaterial(Element el)
        {
            return _PropertySetFactory.GetCharacteristics((Material)el, new REXMaterialCharacteristics());
        }

        /// <summary>
        /// The material read from the document, with the database of its identity data.
        /// </summary>
        protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el)
        {
            REXMaterialDBDescription desc = (REXMaterialDBDescription)GetUnCertifiedDescription(el);
            desc.DBName = source.GetString("db");
            return desc;
        }

        /// <summary>
        /// The material's name and the characteristics of its property set.
        /// </summary>
        protected override REXDescription GetUnCertifiedDescription(Element el)
        {
            REXMaterialDBDescription desc = new REXMaterialDBDescription();
            desc.NAME = el.Name;
            _PropertySetFactory.GetCharacteristics((Material)el, desc.Characteristics);
            return desc;
        }

        public override REXDescription Recalculate(REXDescription desc, bool fromInterface, ECategoryType category, bool create_new)
        {
            REXDescription res = create_new ? (REXDescription)desc.Clone() : desc;
            RecalculateFields(res, fromInterface, GeneralFunctions.GetCategory(ECategoryType.MATERIAL));
            return res;
        }

        /// <summary>
        /// A material named after the family's NAME, its characteristics in its property set and
        /// its identity data on it.
        /// </summary>
        protected override Element CreateElementInProject(REXFamilyType obj, Element pattern)
        {
            REXFamilyType_Material fam = obj as REXFamilyType_Material;
            if (fam == null)
            {
                return null;
            }
            Document doc = _Settings.RevitDocument;
            Element material = doc.GetElement(Material.Create(doc, VerifyName(fam.Parameters.NAME)));
            REXMaterialDBDescription baseUnits = (REXMaterialDBDescription)Recalculate(fam.Parameters, true, ECategoryType.MATERIAL, true);
            _PropertySetFactory.ApplyCharacteristic2PropertySet(baseUnits.Characteristics, material, fam.Material);
            SetIdentityDataToEntity(material, obj, fam.Parameters.GetDBParams(true, false), true);
            return material;
        }

        public override bool ValidateElement(Element el)
        {
            return el is Material;
        }

        /// <summary>
        /// The first listed material named as the family's NAME.
        /// </summary>
        protected override Element FindElementInProject(REXFamilyType obj)
        {
            REXMaterialDBDescription desc = obj.Description as REXMaterialDBDescription;
            foreach (CompositeLevel cl in _Materials.GetChildOfName("Materials"))
            {
                Material material = ((RVTFamilyCompositeLevel<Material>)cl).FamilyRvtREX.RvtElement;
                if (desc != null && material.Name == desc.NAME)
                {
                    return material;
                }
            }
            return null;
        }

        protected override bool IfNameExist(string name)
        {
            return GetExistingNames(null, true).Contains(name);
        }

        protected override List<string> GetParameters4Binding(bool element)
        {
            return new List<string>() { IdentityParameterName };
        }

        protected override List<BuiltInCategory> GetCategories4Binding(bool element)
        {
            return new List<BuiltInCategory>() { BuiltInCategory.OST_Materials };
        }
    }
}
