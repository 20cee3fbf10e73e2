using System.Collections.Generic;
using System.Globalization;
using REX.Common.ADO;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Settings of one description field: its unit type and power, whether it belongs to the
    /// identity or the template of a family, and its default, in general and per material.
    /// </summary>
    public class FieldParams
    {
        public string name;
        /// <summary>
        /// The field's key in a database or XML file; the name unless the settings give another.
        /// </summary>
        public string databaseName;
        public string unitName;
        public double power = 1.0;
        public bool template;
        public bool identity;
        public string defaultString = "";
        /// <summary>
        /// Default text by material name, where a material has its own.
        /// </summary>
        public Dictionary<string, string> materialDefaults = new Dictionary<string, string>();

        /// <summary>
        /// The material's default, or the general one, in the field's data type.
        /// </summary>
        public object GetDefaultValue(string materialName)
        {
            string text;
            if (materialName == null || !materialDefaults.TryGetValue(materialName, out text))
            {
                text = defaultString;
            }
            return GetValue(text);
        }

        public object GetDefaultValue()
        {
            return GetValue(defaultString);
        }

        /// <summary>
        /// Text as the data type of the unit type; empty text is zero for numbers.
        /// </summary>
        private object GetValue(string text)
        {
            switch (GeneralFunctions.GetDataType(unitName))
            {
                case EnumDataTypes.eString:
                    return text;
                case EnumDataTypes.eInt:
                    return text == "" ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
                default:
                    return text == "" ? 0.0 : GeneralFunctions.GetDouble(text);
            }
        }
    }
}
