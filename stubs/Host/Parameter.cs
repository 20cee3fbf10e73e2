// Host stand-in (stubs/): the CAD host is not rebuilt. A parameter of an element: a named value of
// one storage type that reads back what was set.
namespace Autodesk.Revit.DB
{
    public class Parameter
    {
        private object _Value;

        internal Parameter(string name, BuiltInParameter? builtIn, StorageType type, object value)
        {
            Definition = new Definition(name);
            BuiltInParameter = builtIn;
            StorageType = type;
            _Value = value;
        }

        public Definition Definition { get; private set; }
        public StorageType StorageType { get; private set; }
        public bool IsReadOnly { get; internal set; }
        internal BuiltInParameter? BuiltInParameter { get; private set; }

        internal object Value
        {
            get { return _Value; }
        }

        public bool Set(string value)
        {
            return Store(StorageType.String, value);
        }

        public bool Set(int value)
        {
            return Store(StorageType.Integer, value);
        }

        public bool Set(double value)
        {
            return Store(StorageType.Double, value);
        }

        public bool Set(ElementId value)
        {
            return Store(StorageType.ElementId, value);
        }

        /// <summary>
        /// Null while the parameter has never been given a value.
        /// </summary>
        public string AsString()
        {
            return _Value as string;
        }

        public int AsInteger()
        {
            return _Value is int ? (int)_Value : 0;
        }

        public double AsDouble()
        {
            return _Value is double ? (double)_Value : 0;
        }

        public ElementId AsElementId()
        {
            return _Value as ElementId ?? ElementId.InvalidElementId;
        }

        /// <summary>
        /// A value of another storage type, or any value of a read-only parameter, is refused.
        /// </summary>
        private bool Store(StorageType type, object value)
        {
            if (IsReadOnly || type != StorageType)
            {
                return false;
            }
            _Value = value;
            return true;
        }
    }

    public class Definition
    {
        internal Definition(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public enum StorageType
    {
        None,
        Integer,
        Double,
        String,
        ElementId
    }

    /// <summary>
    /// The built-in parameters named by the library; the rebar instance's own are read by number
    /// (see Rebar).
    /// </summary>
    public enum BuiltInParameter
    {
        INVALID,
        REBAR_BAR_DIAMETER,
        REBAR_STANDARD_BEND_DIAMETER,
        REBAR_STIRRUP_BEND_DIAMETER,
        REBAR_STANDARD_HOOK_BEND_DIAMETER,
        REBAR_BAR_DEFORMATION_TYPE,
        REBAR_MATERIAL_PARAM,
        REBAR_HOOK_STYLE,
        REBAR_HOOK_LINE_LEN_FACTOR,
        REBAR_HOOK_ANGLE
    }

    public enum BuiltInCategory
    {
        INVALID,
        OST_ProjectInformation,
        OST_RebarShape,
        OST_Rebar,
        OST_Materials,
        OST_PropertySet,
        OST_StructuralFraming,
        OST_StructuralColumns,
        OST_GenericModel
    }
}
