using System;
using System.Globalization;

namespace REX.ContentGenerator.Extensions
{
    /// <summary>
    /// Conversion of raw values (database cells, XML text, parameters) to a property's type.
    /// </summary>
    public static class ValueExtensions
    {
        /// <summary>
        /// Numbers and text are read culture-invariant. An enum takes its name or its number, and
        /// a bool also takes "0" and "1".
        /// </summary>
        public static object ConvertTo(this object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            string text = value as string;
            if (type.IsEnum)
            {
                return text != null ? Enum.Parse(type, text) : Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(bool) && text != null)
            {
                int number;
                return int.TryParse(text, out number) ? number != 0 : bool.Parse(text);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
