/*
 * Converts the host document's Material elements to library material descriptions and creates
 * materials from library families. Reading builds a REXMaterialDBDescription from the element's
 * name and the characteristics the shared property-set factory reads from its structural asset.
 * The certified variant also records the database named in the identity data. Creating makes the
 * material, writes the converted characteristics into its property set and then stamps identity
 * data on it. Existing materials are matched to families by exact name.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Revit;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// The document's materials as library materials: a material is found by the library
    /// material's NAME and made with its characteristics in its structural property set.
    /// </summary>
    internal class RVTMaterialFactory : RVTElementListFactory<Material>
    {
        private RVTMaterialPropertySetFactory _PropertySetFactory;

        public RVTMaterialFactory(RvtConversionSettings settings, RVTMaterialPropertySetFactory propertySetFactory)
            : base(settings)
        {
            _PropertySetFactory = propertySetFactory;
        }

        public RVTMaterialPropertySetFactory GetPropertySetFactory()
        {
            return _PropertySetFactory;
        }

        public override Element GetElement4ParamIdentity(Element el)
        {
            return el as Material;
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
            // A fresh characteristics object is passed, so the values read are discarded and only
            // the material kind is returned.
            return _PropertySetFactory.GetCharacteristics((Material)el, new REXMaterialCharacteristics());
        }

        /// <summary>
        /// The material read from the document, with the database of its identity data.
        /// </summary>
        protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el)
        {
            // The cast holds because GetUnCertifiedDescription in this class always returns a
            // REXMaterialDBDescription.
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
            // With create_new false, the caller's description is recalculated in place; with true,
            // a clone is changed and the original stays untouched.
            REXDescription res = create_new ? (REXDescription)desc.Clone() : desc;
            // The category argument is ignored here, so fields are always recalculated with the
            // material category's field parameters.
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
                // A family of any other type creates nothing, and the caller gets null.
                return null;
            }
            Document doc = _Settings.RevitDocument;
            // Material.Create returns only an ElementId, so the element is fetched back from the
            // document to be passed on.
            Element material = doc.GetElement(Material.Create(doc, VerifyName(fam.Parameters.NAME)));
            // fromInterface with create_new converts a copy of the family's values and leaves
            // fam.Parameters as the caller gave them.
            REXMaterialDBDescription baseUnits = (REXMaterialDBDescription)Recalculate(fam.Parameters, true, ECategoryType.MATERIAL, true);
            // When the new material has no structural asset, the property-set factory reuses or
            // creates a set of its name, so its InitList should have run for the current document.
            _PropertySetFactory.ApplyCharacteristic2PropertySet(baseUnits.Characteristics, material, fam.Material);
            SetIdentityDataToEntity(material, obj, fam.Parameters.GetDBParams(true, false), true);
            return material;
        }

        public override bool ValidateElement(Element el)
        {
            return el is Material;
        }

        /// <summary>
        /// The material named as the family's NAME.
        /// </summary>
        protected override bool IsElementOf(RVTFamilyCompositeLevel<Material> listed, REXFamilyType obj)
        {
            REXMaterialDBDescription desc = obj.Description as REXMaterialDBDescription;
            // The comparison is exact and case-sensitive; a description that is not a material
            // description never matches.
            return desc != null && listed.FamilyRvtREX.RvtElement.Name == desc.NAME;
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
