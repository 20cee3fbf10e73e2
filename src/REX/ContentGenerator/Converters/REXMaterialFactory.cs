/*
 * Builds material family types and material database descriptions for the MATERIALS table under
 * the MATERIAL category. Family types come from alias lookups in the settings or from per-field
 * defaults in the settings. Descriptions are filled column by column from database rows. When
 * recalculation is requested, FillDBDescription passes each finished description to
 * RecalculatDBDesc, which rescales its characteristics using unit names chosen by database name.
 * ValidateDB rejects databases by name or by missing columns, and GetMaterial turns integer TYPE
 * codes into EMaterial values.
 */
using System;
using System.Collections.Generic;
using System.Text;

using IDbRootLib;
using REX.Common.ADO;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Converters;
using System.IO;
using System.Reflection;

namespace REX.ContentGenerator.Converters
{
	class REXMaterialFactory:REXFamilyFactoryDbRootAdo
	{
		public REXMaterialFactory(RexConversionSettings Settings) : base("MATERIALS", Settings, ECategoryType.MATERIAL){
		}

		protected override REXFamilyType	CreateNewREXFamily()
		{
			return new REXFamilyType_Material();
		}

		public override REXFamilyType GetFamilyTemplate(EElementType el, EMaterial mat)
		{
			return new REXFamilyType_Material("","",el,true,mat);
		}

		/// <summary>
		/// The type the settings return for the alias becomes NAME, and the out database name
		/// becomes DBName. found is true only when a non-empty name came back; the family is always
		/// marked uncertified.
		/// </summary>
		public override REXFamilyType						GetFamilyOfAlias(EElementType el, string alias, out bool found){
			REXFamilyType_Material mat = new REXFamilyType_Material();
			mat.Certified = false;
			string dbName;
			mat.Parameters.Description.NAME = _Settings.GetTypeForAlias(alias,ECategoryType.MATERIAL,out dbName);
			found = !string.IsNullOrEmpty(mat.Parameters.Description.NAME);
			mat.Parameters.DBName = dbName;
			return mat;
		}

		/// <summary>
		/// The names list is read at the index equal to the number of families already added, so
		/// the i-th returned type is paired with the i-th database name. found ends true only when
		/// at least one type was returned.
		/// </summary>
		public override List<REXFamilyType>					GetFamiliesOfAlias(EElementType el, string alias, out bool found){
			List<REXFamilyType> types = new List<REXFamilyType>();
			List<string>	names;
			foreach (string s in _Settings.GetTypesForAlias(alias,ECategoryType.MATERIAL,out names,false)){
				REXFamilyType_Material mat = new REXFamilyType_Material();
				mat.Certified = false;
				mat.Parameters.Description.NAME = s;
				found = !string.IsNullOrEmpty(mat.Parameters.Description.NAME);
				mat.Parameters.DBName = names[types.Count];
				types.Add(mat);
			}
			found = types.Count > 0;
			return types;
		}

		/// <summary>
		/// Every Characteristics and Description property that has field params in the settings
		/// gets that field's default for the material's name. GENERIC reads STEEL defaults, while
		/// the family itself keeps GENERIC.
		/// </summary>
		public override REXFamilyType						GetFamilyDefault(EElementType el, EMaterial mat, string type){
			REXFamilyType_Material family = new REXFamilyType_Material("","",el,true,mat);
			EMaterial defaultsMaterial = mat == EMaterial.GENERIC ? EMaterial.STEEL : mat;
			foreach (PropertyInfo pi in family.Parameters.Characteristics){
				FieldParams fp = this._Settings.GetParamsForField(pi.Name,ECategoryType.MATERIAL);
				if (fp != null)
					pi.SetValue(family.Parameters.Characteristics,fp.GetDefaultValue(_Settings.GetMaterialName(defaultsMaterial)),null);
			}
			foreach (PropertyInfo pi in family.Parameters.Description){
				FieldParams fp = this._Settings.GetParamsForField(pi.Name,ECategoryType.MATERIAL);
				if (fp != null)
					pi.SetValue(family.Parameters.Description,fp.GetDefaultValue(_Settings.GetMaterialName(defaultsMaterial)),null);
			}
			
			// NAME is set after the defaults so a non-empty type is not overwritten by a default
			// value.
			if (type != "")
				family.Parameters.Description.NAME = type;
			return family;
		}

		/// <summary>
		/// Two specific database names, compared case-insensitively, get their own stress and
		/// force-per-volume unit names. Every other database gets Pa for both.
		/// </summary>
		public override REXDBParams GetPropertiesADO(string dbpath, string dbname)
		{
			REXDBParams param = new REXDBParams();
			if (string.Compare(dbname,"RMAT001",true) == 0){
				param.SetParam("UC_Stress","kip/in2");
				param.SetParam("UC_ForceDistVol","kip/in3");
				return param;
			}
			if (string.Compare(dbname,"RMATC070",true) == 0){
				param.SetParam("UC_Stress","MN");
				param.SetParam("UC_ForceDistVol","MN");
				return param;
			}
			param.SetParam("UC_Stress","Pa");
			param.SetParam("UC_ForceDistVol","Pa");
			return param;
		}

		/// <summary>
		/// DBRoot databases use the same unit table as ADO databases.
		/// </summary>
		public override REXDBParams GetPropertiesDBRoot(string dbpath, string dbname)
		{
			return GetPropertiesADO(dbpath,dbname);
		}

		/// <summary>
		/// Only material descriptions are changed. For each characteristic with field params, the
		/// factor is what the settings give for 1.0 in the database's unit. fromInterface divides
		/// by it and otherwise multiplies, so a factor of 1000 turns 2.1 into 0.0021 or 2100.
		/// Characteristics without field params keep their value.
		/// </summary>
		public override void RecalculatDBDesc(REXDBDescription desc, string DBPath, string DBName, bool fromInterface)
		{
			if (desc is REXMaterialDBDescription){
				REXMaterialDBDescription matFam = desc as REXMaterialDBDescription;
				REXDBParams dbparams = GetProperties(DBPath,DBName);
				foreach (PropertyInfo pi in matFam.Characteristics){
					FieldParams fp = this._Settings.GetParamsForField(pi.Name,ECategoryType.MATERIAL);
					double dv = (double)matFam.Characteristics.GetValue(pi.Name);
					double unit = 1.0;
					if (fp != null){
						string sdbunit = dbparams.GetString(fp.unitName);
						unit = _Settings.GetInterfaceFromBase(sdbunit,1.0,1.0);
						if (fromInterface)
							dv /= unit;
						else
							dv *= unit;
						matFam.Characteristics.SetValue(pi.Name,dv);
					}
				}
			}
		}

		/// <summary>
		/// Succeeds only for a material description whose NAME is non-empty. alias is null on
		/// failure, but an empty list when the trimmed SECOND_NAME is empty.
		/// </summary>
		public override bool				GetAliasName(REXDBDescription DBdesc, out string type, out List<string> alias){
		  alias = null;
		  type = "";
		  REXMaterialDBDescription matDesc = DBdesc as REXMaterialDBDescription;
		  if (matDesc == null)
			return false;
		  if (matDesc.Description.NAME != ""){
			type = matDesc.Description.NAME;
			alias = new List<string>();
			string alias2 = matDesc.Description.SECOND_NAME.Trim();
			if (alias2 != "")
				alias.Add(alias2);
			return true;
		  }
		  return false;
		}

		/// <summary>
		/// Row fields are matched to table columns by index. For mapping, every value goes to
		/// Description. Otherwise Characteristics gets the first try, and Description takes the
		/// value only when Characteristics rejects the column.
		/// </summary>
		public override void					FillDBDescription(IDbDatabase db, IDbTableRow row, REXDBDescription desc, string dir, string dbname, bool recalc, int tableIndex, Dictionary<string, int> ColumnDict, bool forMapping)
		{
			REXMaterialDBDescription matDesc = desc as REXMaterialDBDescription;
			IDbTableDescr table = (IDbTableDescr) db.TableDescrByName(Table);
			for (int i = 0; i < row.FieldsCount; ++i){
			  IDbFieldDescr column = table.FieldByIndex(i);
			  object val = row.FieldByIndex(i).Value;
			  if (forMapping)
				matDesc.Description.SetValue(column.Name, val);
			  else if (!matDesc.Characteristics.SetValue(column.Name, val))
				matDesc.Description.SetValue(column.Name, val);
			}
			matDesc.DBName = dbname;
			matDesc.Directory = dir;
			string dbPath = Path.Combine(dir,dbname) + GetExt();
			// Unit recalculation runs only outside mapping, after DBName and Directory are set,
			// and converts from interface units.
			if (recalc && !forMapping)
				RecalculatDBDesc(matDesc,dbPath,dbname,true);
		}

		public override REXDBDescription GetNewDescription()
		{
			return new REXMaterialDBDescription();
		}

		public override REXFamilyType GetNewFamily()
		{
			return new REXFamilyType_Material();
		}

		/// <summary>
		/// A row matches only when its NAME column text equals the description's NAME exactly; the
		/// certified flag plays no part.
		/// </summary>
		public override bool CompareRows(bool certified, REXDescription ft, IDbTableRow row, DbDatabase db, Dictionary<string, int> ColumnDict)
		{
			REXMaterialDBDescription matDesc = ft as REXMaterialDBDescription;
			return row.FieldByIndex(GetIndexOfColumn(db, "NAME", ColumnDict)).Value.ToString() == matDesc.Description.NAME;
		}

				 public override REXDBDescription GetNewDescription(string dir, string dbName, DTableDataObjectCollection objCol)
				{
					  return new REXMaterialDBDescription(dir, dbName, objCol);
				}

				 /// <summary>
				 /// ok becomes true only for a material description with a non-empty NAME, which is
				 /// added as an equality criterion on the NAME column.
				 /// </summary>
				 public override void FillDBObjectCollection(bool certified, REXDescription desc, DTableDataObjectCollection dtdoc,
					out bool ok)
				{
					  ok = false;
					  REXMaterialDBDescription mat = desc as REXMaterialDBDescription;
					  if (mat == null)
						return;
					  if (string.IsNullOrEmpty(mat.Description.NAME))
						return;
					  ok = true;
					  dtdoc.AddItem2Collection(mat.Description.NAME, "NAME", false, DataTypesComparer.NewEqual(), "");
				}

				 public override void FillFamilyTypeProperties(REXFamilyType fam, DTableDataObjectCollection col, string path, string dbName)
				{
					  // A missing TYPE object leaves the family's Material unchanged.
					  DTableDataObject obj = col.GetObject("TYPE");
					  if (obj != null)
					fam.Material = GetMaterial(obj.GetInt());
				}

				 public override void FillFamilyTypeProperties(REXFamilyType fam, IDbTableRow row, string path, string dbName)
				{
					  // A null TYPE value leaves Material unchanged; otherwise the value is
					  // converted to int and mapped through GetMaterial.
					  object typeValue = row.FieldByName("TYPE").Value;
					  if (typeValue != null)
					fam.Material = GetMaterial(Convert.ToInt32(typeValue));
				}

				 public override bool ValidateDB(string dbName)
				{
					// Four specific database names are rejected by exact, case-sensitive
					// comparison.
					if (dbName == "PNBETMAT" ||
						dbName == "mprots" ||
						dbName == "Joist001" ||
						dbName == "Rmsnr048")
						return false;
					return true;
				}

				 public override bool ValidateDB(IDbDatabase db)
				{
					  if (!base.ValidateDB(db))
						return false;
					  // if material has NAME, E, SECOND_NAME, NU
					  Dictionary<string, int> columns = this.GetIndexColumns(db);
					  // A database whose column map cannot be built counts as invalid.
					  if (columns == null)
						return false;
					  if (!columns.ContainsKey("NAME") || !columns.ContainsKey("E") || !columns.ContainsKey("NU") ||
						  !columns.ContainsKey("SECOND_NAME"))
						return false;
					  return true;
				}

		public EMaterial GetMaterial(int i)
		{
			// Codes 1 and 3 give STEEL, 2 CONCRETE, 4 WOOD, and any other value GENERIC.
			switch (i)
			{
				case 1:  return EMaterial.STEEL;
				case 2: return EMaterial.CONCRETE;
				case 3: return EMaterial.STEEL;
				case 4: return EMaterial.WOOD;
				default: return EMaterial.GENERIC;
			}
		}
	}
}
