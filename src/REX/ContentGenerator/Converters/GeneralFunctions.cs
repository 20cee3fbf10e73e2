using System;
using System.Globalization;
using System.IO;
using REX.Common.ADO;
using REX.Common.Geometry;
using REX.ContentGenerator.Families;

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
        /// 0 is false, any other number true.
        /// </summary>
        public static bool GetBool(int val)
        {
            return val != 0;
        }

        /// <summary>
        /// The settings key of a category: its name.
        /// </summary>
        public static string GetCategory(ECategoryType category)
        {
            return category.ToString();
        }

        /// <summary>
        /// The access a database file needs, by its extension.
        /// </summary>
        public static EDBAccess GetDBAccess(string path)
        {
            return string.Compare(Path.GetExtension(path), REXFamilyFactory.GetExt(EDBAccess.ADO), true) == 0 ? EDBAccess.ADO : EDBAccess.DBROOT;
        }

        /// <summary>
        /// Splits a database path into its directory and its name without extension.
        /// </summary>
        public static void GetDBNameAndDir(string path, out string dir, out string dbName)
        {
            dir = Path.GetDirectoryName(path);
            dbName = Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// 90, 135 and 180 degrees are the standard hook angles; any other angle is a user angle.
        /// </summary>
        public static EHookAngles GetAngleDeg(double degrees)
        {
            if (Math.Abs(degrees - 90) < 1e-6)
            {
                return EHookAngles.angle90;
            }
            if (Math.Abs(degrees - 135) < 1e-6)
            {
                return EHookAngles.angle135;
            }
            if (Math.Abs(degrees - 180) < 1e-6)
            {
                return EHookAngles.angle180;
            }
            return EHookAngles.angleUser;
        }

        /// <summary>
        /// As GetAngleDeg, for an angle in radians.
        /// </summary>
        public static EHookAngles GetAngleRad(double radians)
        {
            return GetAngleDeg(radians * 180 / Math.PI);
        }

        /// <summary>
        /// The description type of the category's families (description true), or their family
        /// type; its name signs identity data.
        /// </summary>
        public static Type GetDescType(ECategoryType category, bool description)
        {
            switch (category)
            {
                case ECategoryType.SECTION_PARAM:
                    return description ? typeof(REXSectionParamDescription) : typeof(REXFamilyType_ParamSection);
                case ECategoryType.SECTION_DB:
                    return description ? typeof(REXSectionDBDescription) : typeof(REXFamilyType_DBSection);
                case ECategoryType.MATERIAL:
                    return description ? typeof(REXMaterialDBDescription) : typeof(REXFamilyType_Material);
                case ECategoryType.REBAR_BARTYPE:
                    return description ? typeof(REXRebarBarTypeDescription) : typeof(REXFamilyType_RebarBarType);
                case ECategoryType.REBAR_SHAPE:
                    return description ? typeof(REXRebarShapeDescription) : typeof(REXFamilyType_RebarShape);
                case ECategoryType.REBAR_HOOK:
                    return description ? typeof(REXRebarHookDescription) : typeof(REXFamilyType_RebarHook);
                default:
                    return description ? typeof(REXCustomDescription) : typeof(REXFamilyType_Custom);
            }
        }

        /// <summary>
        /// Clears the file's read-only attribute (removeReadOnly true) or sets it.
        /// </summary>
        public static void ChangeFileReadOnlyAttribute(string path, bool removeReadOnly)
        {
            FileAttributes attributes = File.GetAttributes(path);
            File.SetAttributes(path, removeReadOnly ? attributes & ~FileAttributes.ReadOnly : attributes | FileAttributes.ReadOnly);
        }

        /// <summary>
        /// The angle a-vertex-c at the vertex, 0 to pi radians.
        /// </summary>
        public static double GetAngle(REXxyz a, REXxyz vertex, REXxyz c)
        {
            return REXGeometry.AngleBetween((a - vertex).getDblArray(), (c - vertex).getDblArray());
        }

        /// <summary>
        /// The other leg of a right triangle with hypotenuse a and leg b: sqrt(a^2 - b^2), for
        /// example the run of a sloped leg of length a over a rise b. NaN when b is longer than a.
        /// </summary>
        public static double Pitagoras(double a, double b)
        {
            return Math.Sqrt(a * a - b * b);
        }
    }
}
