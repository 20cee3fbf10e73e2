using System.Collections.Generic;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Writes a library material's characteristics into the structural property set of a document
    /// material, and reads them back.
    /// </summary>
    internal class RVTMaterialPropertySetFactory
    {
        /// <summary>
        /// The characteristics a property set holds: the library's name and the set's.
        /// </summary>
        private static readonly string[,] Values = {
            { "E", "Young Modulus" }, { "NU", "Poisson Ratio" }, { "KIRCHOFF", "Shear Modulus" }, { "RO", "Unit Weight" },
            { "LX", "Thermal Expansion Coefficient" }, { "RE", "Yield Strength" }, { "RT", "Tensile Strength" } };

        private RvtConversionSettings _Settings;
        private Dictionary<string, PropertySetElement> _PropertySets = new Dictionary<string, PropertySetElement>();

        public RVTMaterialPropertySetFactory(RvtConversionSettings settings)
        {
            _Settings = settings;
        }

        /// <summary>
        /// Lists the document's property sets by name.
        /// </summary>
        public void InitList()
        {
            _PropertySets.Clear();
            foreach (Element el in new FilteredElementCollector(_Settings.RevitDocument).OfClass(typeof(PropertySetElement)))
            {
                _PropertySets[el.Name] = (PropertySetElement)el;
            }
        }

        /// <summary>
        /// Writes the characteristics, in base units, and the kind of material into the material's
        /// property set. A material without one gets the set of its own name, made when missing.
        /// </summary>
        public void ApplyCharacteristic2PropertySet(REXMaterialCharacteristics MatChar, Element mat, EMaterial matType)
        {
            Material material = (Material)mat;
            PropertySetElement set = _Settings.RevitDocument.GetElement(material.StructuralAssetId) as PropertySetElement;
            if (set == null)
            {
                if (!_PropertySets.TryGetValue(material.Name, out set))
                {
                    set = PropertySetElement.Create(_Settings.RevitDocument, material.Name);
                    _PropertySets.Add(set.Name, set);
                }
                material.StructuralAssetId = set.Id;
            }
            set.GetParameters("Class")[0].Set(matType.ToString());
            for (int i = 0; i < Values.GetLength(0); i++)
            {
                FieldParams fp = _Settings.GetParamsForField(Values[i, 0], ECategoryType.MATERIAL);
                double val = (double)MatChar.GetValue(Values[i, 0]);
                set.GetParameters(Values[i, 1])[0].Set(fp != null ? _Settings.GetInterfaceFromBase(val, fp.power, fp.unitName) : val);
            }
        }

        /// <summary>
        /// The kind of material and the characteristics, in host units, from the material's
        /// property set; UNKNOWN and none when it has no set.
        /// </summary>
        public EMaterial GetCharacteristics(Material material, REXMaterialCharacteristics MatChar)
        {
            PropertySetElement set = _Settings.RevitDocument.GetElement(material.StructuralAssetId) as PropertySetElement;
            if (set == null)
            {
                return EMaterial.UNKNOWN;
            }
            for (int i = 0; i < Values.GetLength(0); i++)
            {
                MatChar.SetValue(Values[i, 0], set.GetParameters(Values[i, 1])[0].AsDouble());
            }
            return (EMaterial)System.Enum.Parse(typeof(EMaterial), set.GetParameters("Class")[0].AsString());
        }
    }
}
