using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using IDbRootLib;
using REX.Common.ADO;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Base of the factories that read one table of their databases, through the DbRoot engine
    /// or through ADO as the settings' access says. The subclass fills descriptions from rows,
    /// matches rows and converts units; this class walks the databases.
    /// </summary>
    internal abstract class REXFamilyFactoryDbRootAdo : REXFamilyFactory
    {
        private string _Table;

        protected REXFamilyFactoryDbRootAdo(string tableName, RexConversionSettings settings, ECategoryType category)
            : base(settings, category)
        {
            _Table = tableName;
        }

        /// <summary>
        /// The table the entries are read from.
        /// </summary>
        public string Table
        {
            get { return _Table; }
        }

        #region hooks

        public abstract REXDBParams GetPropertiesADO(string dbpath, string dbname);
        public abstract REXDBParams GetPropertiesDBRoot(string dbpath, string dbname);
        /// <summary>
        /// Converts the description's values from interface units to base units, or back.
        /// </summary>
        public abstract void RecalculatDBDesc(REXDBDescription desc, string DBPath, string DBName, bool fromInterface);
        /// <summary>
        /// Fills a new description from a DbRoot row, converted to base units when recalc is set.
        /// </summary>
        public abstract void FillDBDescription(IDbDatabase db, IDbTableRow row, REXDBDescription desc, string dir, string dbname, bool recalc, int tableIndex, Dictionary<string, int> ColumnDict, bool forMapping);
        public abstract REXDBDescription GetNewDescription();
        /// <summary>
        /// A description filled from an ADO row's values, not yet converted to base units.
        /// </summary>
        public abstract REXDBDescription GetNewDescription(string dir, string dbName, DTableDataObjectCollection objCol);
        public abstract REXFamilyType GetNewFamily();
        /// <summary>
        /// Whether a DbRoot row is the entry the description names.
        /// </summary>
        public abstract bool CompareRows(bool certified, REXDescription ft, IDbTableRow row, DbDatabase db, Dictionary<string, int> ColumnDict);
        /// <summary>
        /// Adds the ADO conditions that select the entry the description names; ok is false when
        /// the description names none.
        /// </summary>
        public abstract void FillDBObjectCollection(bool certified, REXDescription desc, DTableDataObjectCollection dtdoc, out bool ok);
        public abstract void FillFamilyTypeProperties(REXFamilyType fam, DTableDataObjectCollection col, string path, string dbName);
        public abstract void FillFamilyTypeProperties(REXFamilyType fam, IDbTableRow row, string path, string dbName);
        /// <summary>
        /// Whether a database of this name is one of the category's.
        /// </summary>
        public abstract bool ValidateDB(string dbName);

        /// <summary>
        /// A usable database has the table.
        /// </summary>
        public virtual bool ValidateDB(IDbDatabase db)
        {
            return db.TableDescrByName(Table) != null;
        }

        /// <summary>
        /// Converts one value to interface units with the unit the database stores for the
        /// field's unit type.
        /// </summary>
        public virtual double GetInterfaceFromBase(string paramName, double val, string dbPath, string dbName, REXDBParams dbParams, FieldParams fieldParams)
        {
            REXDBParams parameters = dbParams ?? GetProperties(dbPath, dbName);
            FieldParams param = fieldParams ?? _Settings.GetParamsForField(paramName, myCategory);
            return param != null ? _Settings.GetInterfaceFromBase(parameters.GetString(param.unitName), val, param.power) : val;
        }

        public virtual double GetBaseFromInterface(string paramName, double val, string dbPath, string dbName, REXDBParams dbParams, FieldParams fieldParams)
        {
            REXDBParams parameters = dbParams ?? GetProperties(dbPath, dbName);
            FieldParams param = fieldParams ?? _Settings.GetParamsForField(paramName, myCategory);
            return param != null ? _Settings.GetBaseFromInterface(parameters.GetString(param.unitName), val, param.power) : val;
        }

        #endregion
        #region database access

        /// <summary>
        /// The database's properties, read the way the current access says.
        /// </summary>
        internal override REXDBParams GetProperties(string dbPath, string dbName)
        {
            return _Settings.DatabaseAccess == EDBAccess.ADO ? GetPropertiesADO(dbPath, dbName) : GetPropertiesDBRoot(dbPath, dbName);
        }

        /// <summary>
        /// The DbRoot database of the file, or null when it cannot be opened.
        /// </summary>
        public IDbDatabase GetDBRootDB(string path)
        {
            DbDatabase db = new DbDatabase();
            return db.Open(path) ? db : null;
        }

        /// <summary>
        /// Column name to index of the table, or null when the database has no such table.
        /// </summary>
        public Dictionary<string, int> GetIndexColumns(IDbDatabase db)
        {
            IDbTableDescr table = db.TableDescrByName(Table) as IDbTableDescr;
            if (table == null)
            {
                return null;
            }
            Dictionary<string, int> columns = new Dictionary<string, int>();
            for (int i = 0; i < table.FieldsCount; i++)
            {
                columns[table.FieldByIndex(i).Name] = i;
            }
            return columns;
        }

        public int GetIndexOfColumn(DbDatabase db, string column, Dictionary<string, int> ColumnDict)
        {
            return (ColumnDict ?? GetIndexColumns(db))[column];
        }

        /// <summary>
        /// Families of the entries of one database, certified, in base units unless forMapping;
        /// only those the pattern names when it is given, and only the first when firstOnly.
        /// </summary>
        private List<REXFamilyType> ReadFamilies(string dir, string dbname, REXFamilyType pattern, bool forMapping, bool firstOnly)
        {
            List<REXFamilyType> res = new List<REXFamilyType>();
            string path = Path.Combine(dir, dbname) + GetExt();
            if (!ValidateDB(dbname) || !File.Exists(path))
            {
                return res;
            }
            if (_Settings.DatabaseAccess == EDBAccess.ADO)
            {
                DTableDataObjectCollection filter = new DTableDataObjectCollection();
                bool ok = true;
                if (pattern != null)
                {
                    FillDBObjectCollection(pattern.Certified, pattern.Description, filter, out ok);
                }
                foreach (DataRow row in new DTableMng(Table, path).GetObjectsSQL())
                {
                    if (!ok || !filter.Matches(row))
                    {
                        continue;
                    }
                    DTableDataObjectCollection col = new DTableDataObjectCollection(row);
                    REXFamilyType fam = GetNewFamily();
                    fam.Description = GetNewDescription(dir, dbname, col);
                    fam.Certified = true;
                    FillFamilyTypeProperties(fam, col, path, dbname);
                    if (!forMapping)
                    {
                        RecalculatDBDesc((REXDBDescription)fam.Description, path, dbname, true);
                    }
                    res.Add(fam);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }
            else
            {
                IDbDatabase db = GetDBRootDB(path);
                if (db == null || !ValidateDB(db))
                {
                    return res;
                }
                Dictionary<string, int> columns = GetIndexColumns(db);
                DbTableData data = db.TableDataByName(Table);
                for (int i = 0; i < data.RowsCount; i++)
                {
                    IDbTableRow row = data.Row(i);
                    if (pattern != null && !CompareRows(pattern.Certified, pattern.Description, row, (DbDatabase)db, columns))
                    {
                        continue;
                    }
                    REXFamilyType fam = GetNewFamily();
                    fam.Description = GetNewDescription();
                    fam.Certified = true;
                    FillDBDescription(db, row, (REXDBDescription)fam.Description, dir, dbname, true, i, columns, forMapping);
                    FillFamilyTypeProperties(fam, row, path, dbname);
                    res.Add(fam);
                    if (firstOnly)
                    {
                        break;
                    }
                }
            }
            return res;
        }

        #endregion
        #region REXFamilyFactory

        public override List<REXFamilyType> GetAllFamilies(string dir, string dbname, REXContentFilter filter, bool forMapping)
        {
            List<REXFamilyType> fams = ReadFamilies(dir, dbname, null, forMapping, false);
            if (filter != null)
            {
                fams.RemoveAll(f => !filter.ValidateDescription(f.Description));
            }
            return fams;
        }

        /// <summary>
        /// The entries of the database the family names; without MultiSearch only the first.
        /// </summary>
        public override List<REXDBDescription> GetDBList(REXFamilyType obj, string dbname, string dir)
        {
            List<REXDBDescription> list = new List<REXDBDescription>();
            foreach (REXFamilyType fam in ReadFamilies(dir, dbname, obj, false, !_Settings.MultiSearch))
            {
                list.Add((REXDBDescription)fam.Description);
            }
            return list;
        }

        /// <summary>
        /// The family of the entry the description names, in its own directory and database; null
        /// when there is none.
        /// </summary>
        public override REXFamilyType GetFamily(REXDBDescription DBdesc, EElementType el, EMaterial mat)
        {
            REXFamilyType pattern = GetNewFamily();
            pattern.Description = DBdesc;
            List<REXFamilyType> fams = ReadFamilies(DBdesc.Directory, DBdesc.DBName, pattern, false, true);
            if (fams.Count == 0)
            {
                return null;
            }
            fams[0].ElementType = el;
            return fams[0];
        }

        /// <summary>
        /// Databases are read per call, so none stays open.
        /// </summary>
        public override void Close()
        {
        }

        #endregion
    }
}
