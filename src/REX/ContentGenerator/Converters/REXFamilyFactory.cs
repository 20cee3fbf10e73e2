using System;
using System.Collections.Generic;
using System.IO;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Base of the library-side factories of one category: it lists database entries, turns them
    /// into families, resolves aliases and keeps the category's alias map entries. A subclass
    /// creates its family type and closes its databases; the rest has default bodies that a
    /// database-backed subclass overrides.
    /// </summary>
    internal abstract class REXFamilyFactory
    {
        protected RexConversionSettings _Settings;
        protected ECategoryType myCategory;
        private List<REXFamilyType_Label> _Labels = new List<REXFamilyType_Label>();

        protected REXFamilyFactory(RexConversionSettings settings, ECategoryType category)
        {
            _Settings = settings;
            myCategory = category;
            _Settings.AddAliasSource(category, GetGlobalAliases);
        }

        #region abstract

        protected abstract REXFamilyType CreateNewREXFamily();

        public abstract void Close();

        #endregion
        #region families

        /// <summary>
        /// The family of a database entry: a certified family holding a copy of the entry.
        /// </summary>
        public virtual REXFamilyType GetFamily(REXDBDescription DBdesc, EElementType el, EMaterial mat)
        {
            REXFamilyType fam = GetFamilyTemplate(el, mat);
            fam.Description = (REXDescription)DBdesc.Clone();
            return fam;
        }

        /// <summary>
        /// All families of one database. A factory without databases has none.
        /// </summary>
        public virtual List<REXFamilyType> GetAllFamilies(string dir, string dbname, REXContentFilter filter, bool forMapping)
        {
            return new List<REXFamilyType>();
        }

        public List<REXFamilyType> GetAllFamilies(string dir, string dbname, REXContentFilter filter)
        {
            return GetAllFamilies(dir, dbname, filter, false);
        }

        /// <summary>
        /// An empty certified family of the element type and material.
        /// </summary>
        public virtual REXFamilyType GetFamilyTemplate(EElementType el, EMaterial mat)
        {
            REXFamilyType fam = CreateNewREXFamily();
            fam.ElementType = el;
            fam.Material = mat;
            fam.Certified = true;
            return fam;
        }

        /// <summary>
        /// The template with every field that has settings set to the material's default.
        /// </summary>
        public virtual REXFamilyType GetFamilyDefault(EElementType el, EMaterial mat, string typeName)
        {
            REXFamilyType fam = GetFamilyTemplate(el, mat);
            fam.TypeName = typeName;
            foreach (System.Reflection.PropertyInfo pi in fam.Description)
            {
                FieldParams fp = _Settings.GetParamsForField(pi.Name, myCategory);
                if (fp != null)
                {
                    fam.Description.SetValue(pi.Name, fp.GetDefaultValue(_Settings.GetMaterialName(mat)));
                }
            }
            return fam;
        }

        /// <summary>
        /// Picks the family equal to the pattern (CompareTo 0). Without one, assignDefault gives
        /// the category's default family instead of null.
        /// </summary>
        public virtual REXFamilyType FindFamily(REXFamilyType pattern, List<REXFamilyType> families, bool assignDefault)
        {
            if (families != null)
            {
                REXFamilyType found = families.Find(f => pattern.CompareTo(f) == 0);
                if (found != null)
                {
                    return found;
                }
            }
            return assignDefault ? GetFamilyDefault(pattern.ElementType, pattern.Material, pattern.TypeName) : null;
        }

        #endregion
        #region database lists

        /// <summary>
        /// The entries of one database that match the family. A factory without databases has
        /// none.
        /// </summary>
        public virtual List<REXDBDescription> GetDBList(REXFamilyType obj, string dbname, string dir)
        {
            return new List<REXDBDescription>();
        }

        public virtual List<REXDBDescription> GetDBList(List<REXFamilyType> obj, string dbname, string dir)
        {
            List<REXDBDescription> list = new List<REXDBDescription>();
            foreach (REXFamilyType fam in obj)
            {
                list.AddRange(GetDBList(fam, dbname, dir));
            }
            return list;
        }

        /// <summary>
        /// Searches the databases in order; without MultiSearch it stops at the first database
        /// with a hit.
        /// </summary>
        public List<REXDBDescription> GetDBList(REXFamilyType obj, List<string> dbNames, string dir)
        {
            List<REXDBDescription> list = new List<REXDBDescription>();
            foreach (string dbName in dbNames)
            {
                list.AddRange(GetDBList(obj, dbName, dir));
                if (!_Settings.MultiSearch && list.Count > 0)
                {
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// Searches every database of the directory.
        /// </summary>
        public List<REXDBDescription> GetDBList(REXFamilyType obj, string dir)
        {
            return GetDBList(obj, GetDBNames(dir), dir);
        }

        public List<REXDBDescription> GetDBList(List<REXFamilyType> list, string dir)
        {
            return GetDBList(list, GetDBNames(dir), dir);
        }

        public List<REXDBDescription> GetDBList(List<REXFamilyType> list, List<string> dbNames, string dir)
        {
            List<REXDBDescription> res = new List<REXDBDescription>();
            foreach (string dbName in dbNames)
            {
                res.AddRange(GetDBList(list, dbName, dir));
            }
            return res;
        }

        /// <summary>
        /// The database names of a directory: its file names without extension, each once.
        /// </summary>
        protected List<string> GetDBNames(string dir)
        {
            List<string> names = new List<string>();
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    if (!names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
                names.Sort(StringComparer.Ordinal);
            }
            return names;
        }

        /// <summary>
        /// A database property, such as the unit a field is stored in; null when the database
        /// has none of that name.
        /// </summary>
        public object GetProperty(string dir, string dbName, string name)
        {
            REXDBParams properties = GetProperties(Path.Combine(dir, dbName) + GetExt(), dbName);
            return properties != null ? properties.GetObject(name) : null;
        }

        /// <summary>
        /// The properties of a database. A factory without databases has none.
        /// </summary>
        internal virtual REXDBParams GetProperties(string dbPath, string dbName)
        {
            return null;
        }

        /// <summary>
        /// The database file extension of the current access.
        /// </summary>
        protected string GetExt()
        {
            return GetExt(_Settings.DatabaseAccess);
        }

        public static string GetExt(EDBAccess access)
        {
            return access == EDBAccess.ADO ? ".mdb" : ".db";
        }

        /// <summary>
        /// Releases a database engine's wrapper; nothing happens for null.
        /// </summary>
        public static void ReleaseComObject(object proxy)
        {
            IDisposable disposable = proxy as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        #endregion
        #region aliases and maps

        /// <summary>
        /// The type name and aliases of a database entry. A category without alias columns gives
        /// none.
        /// </summary>
        public virtual bool GetAliasName(REXDBDescription DBdesc, out string type, out List<string> alias)
        {
            type = DBdesc.GetName();
            alias = new List<string>();
            return false;
        }

        /// <summary>
        /// An uncertified family naming the first entry of the alias; found is false, and the
        /// family empty, when the alias has none.
        /// </summary>
        public virtual REXFamilyType GetFamilyOfAlias(EElementType el, string alias, out bool found)
        {
            List<REXFamilyType> fams = GetFamiliesOfAlias(el, alias, out found);
            return found ? fams[0] : GetAliasFamily(el, null);
        }

        /// <summary>
        /// One uncertified family per entry of the alias, user map first; never null.
        /// </summary>
        public virtual List<REXFamilyType> GetFamiliesOfAlias(EElementType el, string alias, out bool found)
        {
            List<REXFamilyType> fams = new List<REXFamilyType>();
            foreach (CompositeLevel node in _Settings.GetAliasNodes(alias, myCategory, false))
            {
                fams.Add(GetAliasFamily(el, node));
            }
            found = fams.Count > 0;
            return fams;
        }

        private REXFamilyType GetAliasFamily(EElementType el, CompositeLevel node)
        {
            REXFamilyType fam = CreateNewREXFamily();
            fam.ElementType = el;
            fam.Certified = false;
            if (node != null)
            {
                ((REXDBDescription)fam.Description).FillIdentityComposite(node);
            }
            return fam;
        }

        /// <summary>
        /// The family the map gives for the element's name, user map first; null when unmapped.
        /// </summary>
        public REXFamilyType GetMapElement(REXFamilyType elem)
        {
            List<CompositeLevel> nodes = _Settings.GetAliasNodes(((REXDBDescription)elem.Description).GetName(), myCategory, false);
            if (nodes.Count == 0)
            {
                return null;
            }
            REXFamilyType fam = GetAliasFamily(elem.ElementType, nodes[0]);
            fam.Mapped = true;
            return fam;
        }

        /// <summary>
        /// Maps the element's name to the family in the user or the global map.
        /// </summary>
        public void SetMapElement(bool user, REXFamilyType elem, REXFamilyType fam)
        {
            CompositeLevel node = ((REXDBDescription)fam.Description).GetIdentityComposite();
            node.AddAttribute("alias", ((REXDBDescription)elem.Description).GetName());
            _Settings.SetAliasNode(user, myCategory, node);
        }

        /// <summary>
        /// The alias entries of every database entry that has aliases, in the user directory (when
        /// supported) and the library directory of the category. A database that cannot be read
        /// gives none.
        /// </summary>
        private List<CompositeLevel> GetGlobalAliases()
        {
            List<CompositeLevel> res = new List<CompositeLevel>();
            List<string> dirs = new List<string>();
            if (_Settings.SupportUserDatabases)
            {
                dirs.Add(_Settings.GetUserDatabaseDirectory());
            }
            dirs.Add(_Settings.GetDatabaseDirectory(GeneralFunctions.GetCategory(myCategory)));
            foreach (string dir in dirs)
            {
                foreach (string dbName in GetDBNames(dir))
                {
                    try
                    {
                        foreach (REXFamilyType fam in GetAllFamilies(dir, dbName, null, true))
                        {
                            string type;
                            List<string> aliases;
                            REXDBDescription desc = (REXDBDescription)fam.Description;
                            if (GetAliasName(desc, out type, out aliases))
                            {
                                foreach (string alias in aliases)
                                {
                                    CompositeLevel node = desc.GetIdentityComposite();
                                    node.name = type;
                                    node.AddAttribute("alias", alias);
                                    res.Add(node);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The label designations of the category; no built-in category has any.
        /// </summary>
        public List<REXFamilyType_Label> Labels
        {
            get { return _Labels; }
        }

        #endregion
    }
}
