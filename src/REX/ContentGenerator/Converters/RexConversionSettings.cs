using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Sections;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Settings of the library side, read from REXContentSettings.xml beside the assembly:
    /// database directories and access, search flags, unit factors, field parameters and the
    /// alias maps. One instance is shared by all factories of a converter.
    /// </summary>
    public class RexConversionSettings : ConversionSettings, IRexContentSettings
    {
        #region fields

        protected string _Folder;
        protected CompositeLevel _Root;
        private EDBAccess _Access;
        private EDBAccess _SavedAccess;
        private bool _MultiSearch;
        private Dictionary<string, double> _Units = new Dictionary<string, double>();
        /// <summary>
        /// The global alias map; null until it is read. Categories whose database aliases are in
        /// it are listed in _GlobalMapRead.
        /// </summary>
        private CompositeLevel _GlobalMap;
        private List<ECategoryType> _GlobalMapRead = new List<ECategoryType>();
        /// <summary>
        /// The user alias map; null while it is not loaded.
        /// </summary>
        private CompositeLevel _UserMap;
        private Dictionary<ECategoryType, Func<List<CompositeLevel>>> _AliasSources = new Dictionary<ECategoryType, Func<List<CompositeLevel>>>();

        #endregion
        #region constructor

        public RexConversionSettings()
        {
            // CodeBase is the assembly's own folder, even where a host runs a shadow copy of it.
            _Folder = Path.GetDirectoryName(new Uri(typeof(RexConversionSettings).Assembly.CodeBase).LocalPath);
            _Root = XMLCompositeLevel.ReadXml(Path.Combine(_Folder, "REXContentSettings.xml"));
            _Access = _SavedAccess = (EDBAccess)Enum.Parse(typeof(EDBAccess), _Root.GetAttributeString("DatabaseAccess"));
            _MultiSearch = _Root.GetAttributeString("MultiSearch") == "1";
            foreach (CompositeLevel unit in _Root.GetChildOfLevel("Units"))
            {
                _Units[unit.GetAttributeString("symbol")] = GeneralFunctions.GetDouble(unit.GetAttributeString("factor"));
            }
            foreach (CompositeLevel category in _Root.GetChildOfLevel("Fields"))
            {
                LoadFields(category.level, category);
            }
        }

        #endregion
        #region properties

        /// <summary>
        /// Whether a search goes on after the first database or directory with a hit.
        /// </summary>
        public bool MultiSearch
        {
            get { return _MultiSearch; }
            set { _MultiSearch = value; }
        }

        /// <summary>
        /// Whether the user directory is searched too, before the library.
        /// </summary>
        public bool SupportUserDatabases
        {
            get { return _Root.GetAttributeString("SupportUserDatabases") == "1"; }
        }

        public EDBAccess DatabaseAccess
        {
            get { return _Access; }
        }

        /// <summary>
        /// Whether a bar may match a catalogue shape in its mirrored form.
        /// </summary>
        public bool MirroredShapeAnalysis
        {
            get { return _Root.GetAttributeString("MirroredShapeAnalysis") == "1"; }
        }

        /// <summary>
        /// Whether a bar may match only the shapes that have templates.
        /// </summary>
        public bool CodeFilteredShapeAnalysis
        {
            get { return _Root.GetAttributeString("CodeFilteredShapeAnalysis") == "1"; }
        }

        #endregion
        #region databases

        /// <summary>
        /// Uses another access until ReturnToSavedDBAccess.
        /// </summary>
        public void SetTempDBAccess(EDBAccess access)
        {
            _Access = access;
        }

        public void ReturnToSavedDBAccess()
        {
            _Access = _SavedAccess;
        }

        /// <summary>
        /// The library directory of a category; a relative path is taken from the settings
        /// folder.
        /// </summary>
        public string GetDatabaseDirectory(string category)
        {
            CompositeLevel dir = _Root.GetChildOfLevel("Directories").GetChildOfAttribute("category", category);
            return dir != null ? Path.Combine(_Folder, dir.GetAttributeString("path")) : "";
        }

        /// <summary>
        /// The one user directory, for all categories.
        /// </summary>
        public string GetUserDatabaseDirectory()
        {
            return Path.Combine(_Folder, _Root.GetAttributeString("UserDirectory"));
        }

        /// <summary>
        /// The database file of a category's library under the current access.
        /// </summary>
        public string GetDatabasePath(string category, string dbname)
        {
            return Path.Combine(GetDatabaseDirectory(category), dbname + REXFamilyFactory.GetExt(_Access));
        }

        /// <summary>
        /// The built-in category of the name, or UNKNOWN for any other name.
        /// </summary>
        public ECategoryType GetCategory(string name)
        {
            return Array.IndexOf(Enum.GetNames(typeof(ECategoryType)), name) >= 0 ? (ECategoryType)Enum.Parse(typeof(ECategoryType), name) : ECategoryType.UNKNOWN;
        }

        /// <summary>
        /// Reports an error to the trace listeners; the run goes on.
        /// </summary>
        public void Error(string message)
        {
            Trace.TraceError(message);
        }

        #endregion
        #region fields and units

        public FieldParams GetParamsForField(string field, ECategoryType category)
        {
            return GetParamsForField(field, GeneralFunctions.GetCategory(category));
        }

        /// <summary>
        /// The key of a material's own field defaults.
        /// </summary>
        public string GetMaterialName(EMaterial material)
        {
            return material.ToString();
        }

        /// <summary>
        /// A value given in unit^power converted to base units. An unknown or empty unit has the
        /// factor 1.
        /// </summary>
        public double GetBaseFromInterface(string unit, double val, double power)
        {
            return val * Math.Pow(GetFactor(unit), power);
        }

        /// <summary>
        /// A value in base units converted to unit^power.
        /// </summary>
        public double GetInterfaceFromBase(string unit, double val, double power)
        {
            return val / Math.Pow(GetFactor(unit), power);
        }

        /// <summary>
        /// As GetBaseFromInterface(unit, val, power); the unit's symbol alone gives its factor,
        /// whatever its unit type.
        /// </summary>
        public double GetBaseFromInterface(string unit, double val, double power, string unitType)
        {
            return GetBaseFromInterface(unit, val, power);
        }

        public double GetInterfaceFromBase(string unit, double val, double power, string unitType)
        {
            return GetInterfaceFromBase(unit, val, power);
        }

        /// <summary>
        /// The size of one unit in base units.
        /// </summary>
        public double GetUnitCoeff(string unit)
        {
            return GetFactor(unit);
        }

        private double GetFactor(string unit)
        {
            double factor;
            return unit != null && _Units.TryGetValue(unit, out factor) ? factor : 1.0;
        }

        /// <summary>
        /// Loads the field parameters of a custom category from its parameter file: a Fields
        /// element with one Field child per field, as in the settings file.
        /// </summary>
        public void LoadCustomParametersFile(string name, string path)
        {
            LoadFields(name, XMLCompositeLevel.ReadXml(path));
        }

        #endregion
        #region templates

        /// <summary>
        /// The category's templates, one Template child each; null when it has none.
        /// </summary>
        public CompositeLevel GetTemplates(ECategoryType category)
        {
            return _Root.GetChildOfLevel("Templates").GetChildOfLevel(GeneralFunctions.GetCategory(category));
        }

        /// <summary>
        /// The rebar shape template of the code in the catalogue, or null.
        /// </summary>
        public object GetTemplateRebarShape(string code, string dbName)
        {
            CompositeLevel templates = GetTemplates(ECategoryType.REBAR_SHAPE);
            if (templates != null)
            {
                foreach (CompositeLevel template in templates)
                {
                    if (template.GetAttributeString("code") == code && template.GetAttributeString("db") == dbName)
                    {
                        return template;
                    }
                }
            }
            return null;
        }

        #endregion
        #region alias maps

        public string GetTypeForAlias(string alias, ECategoryType category)
        {
            string dbName;
            return GetTypeForAlias(alias, category, out dbName);
        }

        /// <summary>
        /// The type name and database of the first entry of the alias, the user map first; ""
        /// when the alias has none.
        /// </summary>
        public string GetTypeForAlias(string alias, ECategoryType category, out string dbName)
        {
            List<CompositeLevel> nodes = GetAliasNodes(alias, category, false);
            dbName = nodes.Count > 0 ? nodes[0].GetAttributeString("db") : "";
            return nodes.Count > 0 ? nodes[0].name : "";
        }

        /// <summary>
        /// The type names of every entry of the alias, with their databases at the same index.
        /// </summary>
        public IEnumerable<string> GetTypesForAlias(string alias, ECategoryType category, out List<string> dbNames, bool userOnly)
        {
            List<string> types = new List<string>();
            dbNames = new List<string>();
            foreach (CompositeLevel node in GetAliasNodes(alias, category, userOnly))
            {
                types.Add(node.name);
                dbNames.Add(node.GetAttributeString("db"));
            }
            return types;
        }

        /// <summary>
        /// The entries of an alias: those of the user map, when it is loaded, then those of the
        /// global map unless userOnly.
        /// </summary>
        internal List<CompositeLevel> GetAliasNodes(string alias, ECategoryType category, bool userOnly)
        {
            List<CompositeLevel> res = new List<CompositeLevel>();
            List<CompositeLevel> maps = new List<CompositeLevel>();
            if (_UserMap != null && _UserMap.GetChildOfLevel(GeneralFunctions.GetCategory(category)) != null)
            {
                maps.Add(_UserMap.GetChildOfLevel(GeneralFunctions.GetCategory(category)));
            }
            if (!userOnly)
            {
                maps.Add(GetGlobalMap(category));
            }
            foreach (CompositeLevel map in maps)
            {
                foreach (CompositeLevel node in map)
                {
                    if (node.GetAttributeString("alias") == alias)
                    {
                        res.Add(node);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Stores an entry under its "alias" attribute in the user or the global map, replacing
        /// that alias's entry.
        /// </summary>
        internal void SetAliasNode(bool user, ECategoryType category, CompositeLevel node)
        {
            CompositeLevel map;
            if (user)
            {
                string key = GeneralFunctions.GetCategory(category);
                _UserMap = _UserMap ?? new CompositeLevel(null, "Map", "");
                map = _UserMap.GetChildOfLevel(key) ?? new CompositeLevel(_UserMap, key, "");
            }
            else
            {
                map = GetGlobalMap(category);
            }
            CompositeLevel old = map.GetChildOfAttribute("alias", node.GetAttributeString("alias"));
            if (old != null)
            {
                map.RemoveChild(old);
            }
            AddAliasNode(map, node);
        }

        private static void AddAliasNode(CompositeLevel map, CompositeLevel node)
        {
            CompositeLevel entry = new CompositeLevel(map, node.level, node.name);
            foreach (string key in node.Attributes.Keys)
            {
                entry.AddAttribute(key, node.Attributes[key]);
            }
        }

        /// <summary>
        /// A category's factory gives the alias entries of its databases to the global map.
        /// </summary>
        internal void AddAliasSource(ECategoryType category, Func<List<CompositeLevel>> source)
        {
            _AliasSources[category] = source;
        }

        /// <summary>
        /// The category's part of the global map: the map file's entries, and once per read those
        /// of the category's databases.
        /// </summary>
        private CompositeLevel GetGlobalMap(ECategoryType category)
        {
            if (_GlobalMap == null)
            {
                _GlobalMap = ReadMap(Path.Combine(_Folder, _Root.GetAttributeString("GlobalMap")));
                _GlobalMapRead.Clear();
            }
            string key = GeneralFunctions.GetCategory(category);
            CompositeLevel map = _GlobalMap.GetChildOfLevel(key) ?? new CompositeLevel(_GlobalMap, key, "");
            Func<List<CompositeLevel>> source;
            if (!_GlobalMapRead.Contains(category) && _AliasSources.TryGetValue(category, out source))
            {
                _GlobalMapRead.Add(category);
                foreach (CompositeLevel node in source())
                {
                    AddAliasNode(map, node);
                }
            }
            return map;
        }

        private static CompositeLevel ReadMap(string path)
        {
            CompositeLevel map = XMLCompositeLevel.ReadXml(path);
            return map.level != "" ? map : new CompositeLevel(null, "Map", "");
        }

        /// <summary>
        /// Loads the user map from the file unless it is loaded already.
        /// </summary>
        public void LoadUser(string path)
        {
            if (_UserMap == null)
            {
                _UserMap = ReadMap(path);
            }
        }

        public void SaveUser(string path)
        {
            XMLCompositeLevel.WriteXml(_UserMap ?? new CompositeLevel(null, "Map", ""), path);
        }

        /// <summary>
        /// Sets the user map back to the unloaded state.
        /// </summary>
        public void ResetUserMap()
        {
            _UserMap = null;
        }

        /// <summary>
        /// Drops the global map; the next lookup reads the map file and the databases again.
        /// </summary>
        public void ResetGlobalMap()
        {
            _GlobalMap = null;
        }

        public void SaveGlobal()
        {
            if (_GlobalMap != null)
            {
                XMLCompositeLevel.WriteXml(_GlobalMap, Path.Combine(_Folder, _Root.GetAttributeString("GlobalMap")));
            }
        }

        #endregion
    }
}
