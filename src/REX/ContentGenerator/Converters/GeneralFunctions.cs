using System.Globalization;
using REX.Common.ADO;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Helpers shared by the converters: data types of unit types, number text, flags.
    /// </summary>
    public static class GeneralFunctions
    {
        /// <summary>
        /// The data type of a unit type: "UC_String" is text, "UC_Int" an integer, and every
        /// other unit type a double.
        /// </summary>
        public static EnumDataTypes GetDataType(string unitName)
        {
            switch (unitName)
            {
                case "UC_String":
                    return EnumDataTypes.eString;
                case "UC_Int":
                    return EnumDataTypes.eInt;
                default:
                    return EnumDataTypes.eDbl;
            }
        }

        /// <summary>
        /// A double as culture-invariant text that reads back to the same value.
        /// </summary>
        public static string GetDouble(double val)
        {
            return val.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Culture-invariant text as a double.
        /// </summary>
        public static double GetDouble(string val)
        {
            return double.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static int SetBool(bool val)
        {
            return val ? 1 : 0;
        }

        /// <summary>
        /// The other leg of a right triangle with hypotenuse a and leg b: sqrt(a^2 - b^2), for
        /// example the run of a sloped leg of length a over a rise b. NaN when b is longer than a.
        /// </summary>
        public static double Pitagoras(double a, double b)
        {
            return System.Math.Sqrt(a * a - b * b);
        }
    }
}
