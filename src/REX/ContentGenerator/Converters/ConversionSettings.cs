using System.Collections.Generic;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Settings shared by the library and host converters: the field parameters of each category.
    /// </summary>
    public abstract class ConversionSettings
    {
        /// <summary>
        /// Field parameters by category key, then by field name or dotted field path.
        /// </summary>
        protected Dictionary<string, Dictionary<string, FieldParams>> _Fields = new Dictionary<string, Dictionary<string, FieldParams>>();

        /// <summary>
        /// Reads the field parameters of a category from its settings node, one Field child per
        /// field: name (a dotted path for a nested field), database key, unit type, power,
        /// identity and template flags, default and per-material Default children.
        /// </summary>
        protected void LoadFields(string category, CompositeLevel fields)
        {
            Dictionary<string, FieldParams> dict = new Dictionary<string, FieldParams>();
            foreach (CompositeLevel field in fields)
            {
                FieldParams fp = new FieldParams();
                fp.name = field.name;
                fp.databaseName = field.GetAttributeString("db") != "" ? field.GetAttributeString("db") : field.name;
                fp.unitName = field.GetAttributeString("unit");
                if (field.GetAttributeString("power") != "")
                {
                    fp.power = GeneralFunctions.GetDouble(field.GetAttributeString("power"));
                }
                fp.identity = field.GetAttributeString("identity") == "1";
                fp.template = field.GetAttributeString("template") == "1";
                fp.defaultString = field.GetAttributeString("default");
                foreach (CompositeLevel def in field)
                {
                    fp.materialDefaults[def.GetAttributeString("material")] = def.GetAttributeString("value");
                }
                dict[fp.name] = fp;
            }
            _Fields[category] = dict;
        }

        /// <summary>
        /// The parameters of a field of a category, or null when the field has none.
        /// </summary>
        public FieldParams GetParamsForField(string field, string category)
        {
            Dictionary<string, FieldParams> fields;
            FieldParams fp;
            if (category != null && _Fields.TryGetValue(category, out fields) && fields.TryGetValue(field, out fp))
            {
                return fp;
            }
            return null;
        }

        /// <summary>
        /// The parameters of the field stored under a database or XML key, or null.
        /// </summary>
        public FieldParams GetParamsForDatabaseName(string dbKey, string category)
        {
            Dictionary<string, FieldParams> fields;
            if (category != null && _Fields.TryGetValue(category, out fields))
            {
                foreach (FieldParams fp in fields.Values)
                {
                    if (fp.databaseName == dbKey)
                    {
                        return fp;
                    }
                }
            }
            return null;
        }
    }
}
