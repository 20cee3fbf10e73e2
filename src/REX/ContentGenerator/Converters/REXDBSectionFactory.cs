/*
 * Reads and matches steel profiles in the PROFILES table and turns rows into DB section families.
 * A row fills a description column by column. When recalc is asked for and the read is not for
 * mapping, RecalculatDBDesc converts every field with settings from the databases'
 * centimetre-based units to base units. Matching converts the other way: GetDBValue turns a
 * family's dimensions into database units. CompareRows and the search collection then always test
 * NAME but test a dimension only when it is nonzero. Both property lookups report lengths in cm,
 * so ADO and DbRoot databases are read alike.
 */
using System;
using System.Collections.Generic;
using IDbRootLib;
using REX.Common.ADO;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Factory for steel profiles read from the "PROFILES" table: NAME, NAME_REVIT and DIM1-DIM3.
    /// The databases store DIM1 in cm2 and DIM2, DIM3 in cm4; families hold base units. NAME_REVIT
    /// is a profile's alias.
    /// </summary>
    internal class REXDBSectionFactory : REXFamilyFactoryDbRootAdo
    {
        /// <summary>
        /// Through the base constructors the category's alias source is registered with the
        /// settings, so the alias map can list each profile's NAME_REVIT.
        /// </summary>
        public REXDBSectionFactory(RexConversionSettings Settings)
            : base("PROFILES", Settings, ECategoryType.SECTION_DB)
        {
        }

        /// <summary>
        /// Templates and alias families are built from this empty family.
        /// </summary>
        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_DBSection();
        }

        public override REXDBDescription GetNewDescription()
        {
            return new REXSectionDBDescription();
        }

        public override REXDBDescription GetNewDescription(string dir, string dbName, DTableDataObjectCollection objCol)
        {
            return new REXSectionDBDescription(dir, dbName, objCol);
        }

        public override REXFamilyType GetNewFamily()
        {
            return new REXFamilyType_DBSection();
        }

        /// <summary>
        /// Profile dimensions are stored in centimetres.
        /// </summary>
        public override REXDBParams GetPropertiesADO(string dbpath, string dbname)
        {
            // The same cm length unit is given for every database, whatever its path or name.
            REXDBParams param = new REXDBParams();
            param.SetParam("UC_Length", "cm");
            return param;
        }

        public override REXDBParams GetPropertiesDBRoot(string dbpath, string dbname)
        {
            return GetPropertiesADO(dbpath, dbname);
        }

        /// <summary>
        /// Converts every value of the Description part that has field settings.
        /// </summary>
        public override void RecalculatDBDesc(REXDBDescription desc, string DBPath, string DBName, bool fromInterface)
        {
            // A description of any other type is left unchanged.
            REXSectionDBDescription sec = desc as REXSectionDBDescription;
            if (sec != null)
            {
                // The database properties are read once and used for every field.
                REXDBParams dbParams = GetProperties(DBPath, DBName);
                foreach (System.Reflection.PropertyInfo pi in sec.Description)
                {
                    FieldParams fp = _Settings.GetParamsForField(pi.Name, myCategory);
                    if (fp != null)
                    {
                        // Each field that has settings must hold a double here, or the cast
                        // throws.
                        double val = (double)sec.Description.GetValue(pi.Name);
                        // For a field stored in cm2 such as DIM1, reading from the database turns
                        // 28.5 into 0.00285 m2.
                        val = fromInterface ? GetBaseFromInterface(pi.Name, val, DBPath, DBName, dbParams, fp) : GetInterfaceFromBase(pi.Name, val, DBPath, DBName, dbParams, fp);
                        sec.Description.SetValue(pi.Name, val);
                    }
                }
            }
        }

        public override void FillDBDescription(IDbDatabase db, IDbTableRow row, REXDBDescription desc, string dir, string dbname, bool recalc, int tableIndex, Dictionary<string, int> ColumnDict, bool forMapping)
        {
            REXSectionDBDescription sec = desc as REXSectionDBDescription;
            // Each mapped column is copied unconverted; desc must be a section description, as it
            // is used without a null check.
            foreach (string column in ColumnDict.Keys)
            {
                sec.Description.SetValue(column, row.FieldByIndex(ColumnDict[column]).Value);
            }
            sec.DBName = dbname;
            sec.Directory = dir;
            // Rows read for mapping keep database units.
            if (recalc && !forMapping)
            {
                // The database path is rebuilt from the directory, the name and the extension of
                // the current access.
                RecalculatDBDesc(sec, System.IO.Path.Combine(dir, dbname) + GetExt(), dbname, true);
            }
        }

        /// <summary>
        /// A row matches the description's NAME and, where the description gives them, its
        /// dimensions, compared in the database's units.
        /// </summary>
        public override bool CompareRows(bool certified, REXDescription ft, IDbTableRow row, DbDatabase db, Dictionary<string, int> ColumnDict)
        {
            REXSectionDBProperties sec = ((REXSectionDBDescription)ft).Description;
            // NAME must match exactly, with case.
            if (Convert.ToString(row.FieldByIndex(GetIndexOfColumn(db, "NAME", ColumnDict)).Value) != sec.NAME)
            {
                return false;
            }
            foreach (string dim in Dimensions)
            {
                // The family value is turned into database units before it is compared with the
                // row.
                double val = GetDBValue(sec, dim);
                double rowVal = Convert.ToDouble(row.FieldByIndex(GetIndexOfColumn(db, dim, ColumnDict)).Value);
                // A zero dimension matches any row. Otherwise the relative tolerance is 1e-9: a
                // value of 28.5 accepts a row value within 2.85e-8, so 28.5000000001 matches.
                if (val != 0 && Math.Abs(rowVal - val) > 1e-9 * Math.Abs(val))
                {
                    return false;
                }
            }
            return true;
        }

        public override void FillDBObjectCollection(bool certified, REXDescription desc, DTableDataObjectCollection dtdoc, out bool ok)
        {
            REXSectionDBDescription sec = desc as REXSectionDBDescription;
            // Without a NAME nothing is added and ok is false.
            ok = sec != null && !string.IsNullOrEmpty(sec.Description.NAME);
            if (!ok)
            {
                return;
            }
            dtdoc.AddItem2Collection(sec.Description.NAME, "NAME", false, DataTypesComparer.NewEqual(), "");
            foreach (string dim in Dimensions)
            {
                double val = GetDBValue(sec.Description, dim);
                // Zero dimensions are left out so that they do not narrow the search, as in
                // CompareRows.
                if (val != 0)
                {
                    dtdoc.AddItem2Collection(val, dim, false, DataTypesComparer.NewEqual(), "");
                }
            }
        }

        /// <summary>
        /// Dimensions are checked in this order and stop at the first mismatch.
        /// </summary>
        private static readonly string[] Dimensions = { "DIM1", "DIM2", "DIM3" };

        /// <summary>
        /// A dimension of the description (base units) in the units the databases store.
        /// </summary>
        private double GetDBValue(REXSectionDBProperties sec, string dim)
        {
            // This converts base units to the cm-based database units, without any database's
            // properties.
            return GetInterfaceFromBase(dim, (double)sec.GetValue(dim), null, null, null, null);
        }

        /// <summary>
        /// Steel profiles are steel families.
        /// </summary>
        public override void FillFamilyTypeProperties(REXFamilyType fam, DTableDataObjectCollection col, string path, string dbName)
        {
            // Only the material is set; the collection, path and name are not read.
            fam.Material = EMaterial.STEEL;
        }

        public override void FillFamilyTypeProperties(REXFamilyType fam, IDbTableRow row, string path, string dbName)
        {
            fam.Material = EMaterial.STEEL;
        }

        public override bool ValidateDB(string dbName)
        {
            // Any name passes; the content check is the overload that takes the database.
            return true;
        }

        public override bool ValidateDB(IDbDatabase db)
        {
            // A database passes only when its column map exists and has a NAME column.
            Dictionary<string, int> columns = GetIndexColumns(db);
            return columns != null && columns.ContainsKey("NAME");
        }

        /// <summary>
        /// A profile is named by NAME and known to the host by NAME_REVIT, its alias.
        /// </summary>
        public override bool GetAliasName(REXDBDescription DBdesc, out string type, out List<string> alias)
        {
            REXSectionDBDescription sec = (REXSectionDBDescription)DBdesc;
            type = sec.Description.NAME;
            alias = new List<string>();
            // An empty NAME_REVIT gives no alias, so the result is false and the profile gets no
            // global map entry.
            if (sec.Description.NAME_REVIT != "")
            {
                alias.Add(sec.Description.NAME_REVIT);
            }
            return alias.Count > 0;
        }
    }
}
