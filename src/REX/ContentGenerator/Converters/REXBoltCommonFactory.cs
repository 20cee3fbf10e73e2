/*
 * Serves as the shared base for bolt factories: a derived class passes its table name and
 * category, and this class reads that table's rows into descriptions and converts numeric values
 * between base and interface units. FillDBDescription copies each field of a row into the
 * description by name, records the database name and folder, optionally recalculates, and then
 * calls the ValidateDescription hook. Unit names come from a "Descriptions" table whose rows list
 * Table, Field and Unit, and GetPropertiesADO and GetPropertiesDBRoot read it through two
 * different access layers. RecalculatDBDesc and the two single-value converters convert only
 * fields whose configured unit makes them doubles and whose listed unit is not empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using REX.Common.ADO;
using REX.ContentGenerator;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Sections;
using REX.Common.Geometry;
using IDbRootLib;
using System.Resources;
using System.IO;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Derived classes supply the family and description types, the symbol matching and,
    /// optionally, validation.
    /// </summary>
    internal abstract class REXBoltCommonFactory : REXFamilyFactoryDbRootAdo
    {
        //Attributes
        private static string TableDescription = "Descriptions";
        //Constructors
        public REXBoltCommonFactory(RexConversionSettings Settings, string TableName, ECategoryType category)
            : base(TableName, Settings, category)
        {
        }
        public override void FillDBDescription(IDbDatabase db, IDbTableRow row, REXDBDescription desc, string dir, string dbname, bool recalc, int tableIndex, Dictionary<string, int> ColumnDict, bool forMapping)
        {
            // --- GetValue ---
            for (int i = 0; i < row.FieldsCount; i++)
            {
                // Field names come from the description of Table by position, so the row's fields
                // are read as if they were in the same order as that description. The lookup is
                // repeated for each field.
                string FieldName = ((IDbTableDescr)db.TableDescrByName(Table)).FieldByIndex(i).Name;
                object Value = row.FieldByIndex(i).Value;
                desc.SetValue(FieldName, Value);
            }

            desc.DBName = dbname;
            desc.Directory = dir;

            // Joins folder and name and then appends GetExt(), so folder "D" and name "N" with an
            // extension ".e" give "D\N.e".
            string path = Path.Combine(dir, dbname) + GetExt();
            // --- Recalculate ---
            if (recalc)
            {
                // Passing true converts the values just read from interface units to base units.
                RecalculatDBDesc(desc, path, dbname, true);
            }

            // Validation runs after any recalculation, so a derived check sees the converted
            // values; this base hook does nothing.
            ValidateDescription(desc);
        }
        public virtual void ValidateDescription(REXDBDescription desc)
        {
        }
        /// <summary>
        /// Returns null when the file is missing or the Descriptions table has no rows. It returns
        /// an empty set when rows exist but none belong to Table. GetPropertiesDBRoot, by contrast,
        /// returns an empty set in each of its failing cases.
        /// </summary>
        public override REXDBParams GetPropertiesADO(string dbpath, string dbname)
        {
            if (File.Exists(dbpath))
            {
                DTableMng oMng = new DTableMng(TableDescription, dbpath);
                List<System.Data.DataRow> dataRows = oMng.GetObjectsSQL();
                if (dataRows.Count > 0)
                {
                    REXDBParams parameters = new REXDBParams();
                    foreach (System.Data.DataRow dataRow in dataRows)
                    {
                        // Keeps only the rows that name this factory's table; other tables' unit
                        // entries are skipped.
                        if (dataRow["Table"].ToString() == this.Table)
                        {
                            string param = dataRow["Field"].ToString();
                            string unit = dataRow["Unit"].ToString();
                            parameters.SetParam(param, unit);
                        }
                    }
                    return parameters;
                }
            }
            return null;
        }
        public override REXDBParams GetPropertiesDBRoot(string dbpath, string dbname)
        {
            REXDBParams parameters = new REXDBParams();
            IDbDatabase db = GetDBRootDB(dbpath);
            if (db == null)
            {
                return parameters;
            }
            DbTableData tableData = db.TableDataByName(TableDescription);
            if (tableData == null)
            {
                return parameters;
            }
            for (int rowIndex = 0; rowIndex < tableData.RowsCount; rowIndex++)
            {
                if (tableData.Row(rowIndex).FieldByName("Table").Value.ToString() == this.Table)
                {
                    string param = tableData.Row(rowIndex).FieldByName("Field").Value.ToString();
                    string unit = tableData.Row(rowIndex).FieldByName("Unit").Value.ToString();
                    parameters.SetParam(param, unit);
                }
            }
            return parameters;
        }
        /// <summary>
        /// fromInterface picks the direction: true converts from interface to base units, false the
        /// reverse. The description is enumerated as reflection PropertyInfo items. A property is
        /// converted only when the settings give it parameters for this category with a double data
        /// type and the database lists a non-empty unit for it.
        /// </summary>
        public override void RecalculatDBDesc(REXDBDescription desc, string DBPath, string DBName, bool fromInterface)
        {
            REXDBParams dbParams = GetProperties(DBPath, DBName);
            if (dbParams != null)
            {
                foreach (var paramInfo in desc)
                {
                    var property = paramInfo as System.Reflection.PropertyInfo;
                    FieldParams fieldParams = _Settings.GetParamsForField(property.Name, this.myCategory);
                    if (fieldParams != null && GeneralFunctions.GetDataType(fieldParams.unitName) == EnumDataTypes.eDbl)
                    {
                        string unitName = dbParams.GetString(property.Name);
                        if (unitName != "")
                        {
                            // The value is unboxed straight to double, which matches the double
                            // data type chosen above; the converted value is written back by name.
                            double val = (double)property.GetValue(desc, null);
                            if (fromInterface)
                            {
                                val = _Settings.GetBaseFromInterface(unitName, val, fieldParams.power);
                            }
                            else
                            {
                                val = _Settings.GetInterfaceFromBase(unitName, val, fieldParams.power);
                            }
                            desc.SetValue(property.Name, val);
                        }
                    }
                }
            }
        }
        public override void FillFamilyTypeProperties(REXFamilyType fam, DTableDataObjectCollection col, string path, string dbName)
        {
        }
        public override void FillFamilyTypeProperties(REXFamilyType fam, IDbTableRow row, string path, string dbName)
        {
        }
        /// <summary>
        /// Accepts every database name; no check is made.
        /// </summary>
        public override bool ValidateDB(string dbName)
        {
            return true;
        }
        /// <summary>
        /// Converts one value from base to interface units. A null dbParams is read from the
        /// database and a null fieldParams from the settings. If either is still null, the field is
        /// not a double, or its listed unit is "", val is returned exactly as passed.
        /// </summary>
        public override double GetInterfaceFromBase(string paramName, double val, string dbPath, string dbName, REXDBParams dbParams, FieldParams fieldParams)
        {
            REXDBParams parameters = (dbParams != null) ? dbParams : this.GetProperties(dbPath, dbName);
            FieldParams param = (fieldParams != null) ? fieldParams : this._Settings.GetParamsForField(paramName, myCategory);
            if (param != null && parameters != null && GeneralFunctions.GetDataType(param.unitName) == EnumDataTypes.eDbl)
            {
                string unitName = parameters.GetString(paramName);
                if (unitName != "")
                {
                    return this._Settings.GetInterfaceFromBase(unitName, val, param.power);
                }
            }
            return val;
        }
        /// <summary>
        /// Mirrors GetInterfaceFromBase but converts from interface to base units, with the same
        /// fallbacks and the same unchanged return when no conversion applies.
        /// </summary>
        public override double GetBaseFromInterface(string paramName, double val, string dbPath, string dbName, REXDBParams dbParams, FieldParams fieldParams)
        {
            REXDBParams parameters = (dbParams != null) ? dbParams : this.GetProperties(dbPath, dbName);
            FieldParams param = (fieldParams != null) ? fieldParams : this._Settings.GetParamsForField(paramName, this.myCategory);
            if (param != null && parameters != null && GeneralFunctions.GetDataType(param.unitName) == EnumDataTypes.eDbl)
            {
                string unitName = parameters.GetString(paramName);
                if (unitName != "")
                {
                    return this._Settings.GetBaseFromInterface(unitName, val, param.power);
                }
            }
            return val;
        }
    }
}
