// Host stand-in (stubs/): the CAD host is not rebuilt. A material of the document and its
// structural property set: the kind of material (text) and one double value per structural
// property, in the host's units.
namespace Autodesk.Revit.DB
{
    public class Material : Element
    {
        private Material(Document document)
            : base(document, BuiltInCategory.OST_Materials)
        {
            StructuralAssetId = ElementId.InvalidElementId;
        }

        public static ElementId Create(Document document, string name)
        {
            Material material = new Material(document);
            material.Name = name;
            return material.Id;
        }

        /// <summary>
        /// The id of the material's structural property set, invalid while it has none.
        /// </summary>
        public ElementId StructuralAssetId { get; set; }
    }

    public class PropertySetElement : Element
    {
        private PropertySetElement(Document document)
            : base(document, BuiltInCategory.OST_PropertySet)
        {
            AddParameter("Class", null, StorageType.String, null);
            foreach (string name in new string[] { "Young Modulus", "Poisson Ratio", "Shear Modulus", "Unit Weight", "Thermal Expansion Coefficient", "Yield Strength", "Tensile Strength" })
            {
                AddParameter(name, null, StorageType.Double, 0.0);
            }
        }

        public static PropertySetElement Create(Document document, string name)
        {
            PropertySetElement set = new PropertySetElement(document);
            set.Name = name;
            return set;
        }
    }
}
