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
    }
}
