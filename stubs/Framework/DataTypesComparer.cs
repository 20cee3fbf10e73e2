// Framework replacement (stubs/): stands in for the maker's REX.Common.ADO value comparer.
using System;
using System.Globalization;

namespace REX.Common.ADO
{
    public class DataTypesComparer
    {
        private DataTypesComparer()
        {
        }

        /// <summary>
        /// A comparer that passes equal values; numbers compare by value within a relative 1e-9,
        /// anything else by text.
        /// </summary>
        public static DataTypesComparer NewEqual()
        {
            return new DataTypesComparer();
        }

        public bool Compare(object value, object pattern)
        {
            if (value == null || value is DBNull || pattern == null)
            {
                return (value == null || value is DBNull) && pattern == null;
            }
            if (value is IConvertible && pattern is IConvertible && !(value is string) && !(pattern is string))
            {
                double a = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                double b = Convert.ToDouble(pattern, CultureInfo.InvariantCulture);
                return Math.Abs(a - b) <= 1e-9 * Math.Max(Math.Abs(a), Math.Abs(b));
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) == Convert.ToString(pattern, CultureInfo.InvariantCulture);
        }
    }
}
