// Framework replacement (stubs/): stands in for the maker's REX.Common.Revit.Geometry helpers on host
// elements and points. Only the members the library calls.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.Common.Geometry;

namespace REX.Common.Revit.Geometry
{
    public static class REXGeometryRvt
    {
        public static double GetParameterDbl(this Element element, BuiltInParameter parameter)
        {
            return element.get_Parameter(parameter).AsDouble();
        }

        public static bool SetParameter(this Element element, BuiltInParameter parameter, double value)
        {
            return element.get_Parameter(parameter).Set(value);
        }

        /// <summary>
        /// A whole number goes to an integer parameter as it is and to a double parameter as a
        /// double.
        /// </summary>
        public static bool SetParameter(this Element element, BuiltInParameter parameter, int value)
        {
            Parameter p = element.get_Parameter(parameter);
            return p.StorageType == StorageType.Double ? p.Set((double)value) : p.Set(value);
        }

        public static bool SetParameter(this Element element, BuiltInParameter parameter, ElementId value)
        {
            return element.get_Parameter(parameter).Set(value);
        }

        /// <summary>
        /// The element as a bar type; null for anything else, a bar among them.
        /// </summary>
        public static RebarBarType CastRebarBarType(Element element, Document document)
        {
            return element as RebarBarType;
        }

        public static RebarBarType GetRebarBarType(Rebar rebar, Document document)
        {
            return document.GetElement(rebar.GetTypeId()) as RebarBarType;
        }

        public static XYZ DoubleToXYZ(double[] point)
        {
            return new XYZ(point[0], point[1], point[2]);
        }

        public static double GetDistance(XYZ a, XYZ b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }

        /// <summary>
        /// a - b.
        /// </summary>
        public static XYZ Subtract(XYZ a, XYZ b)
        {
            return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static XYZ GetUnitVector(XYZ v)
        {
            double length = GetDistance(v, new XYZ());
            return new XYZ(v.X / length, v.Y / length, v.Z / length);
        }

        /// <summary>
        /// The same coordinates, with no change of units.
        /// </summary>
        public static REXxyz REXxyzConvert(XYZ point)
        {
            return new REXxyz(point.X, point.Y, point.Z);
        }
    }
}
