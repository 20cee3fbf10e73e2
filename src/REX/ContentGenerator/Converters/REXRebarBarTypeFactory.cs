/*
 * Reads rebar bar types from bar norm database files through one lazily created accessor that
 * every method shares and that Close releases. Each lookup first Loads the file at the directory
 * plus database name plus extension into that accessor, then walks its steels and each steel's
 * diameters. GetRebarBarTypeDescription reads from whatever file is currently loaded and switches
 * the accessor's stirrup and seismic flags while reading, so a Load for the right file must come
 * first. FindFamily adds a fallback that picks the closest smaller diameter of a matching steel
 * grade when no family matches exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ROBarNormDbLib;
using IDbRootLib;
using System.IO;

using REX.ContentGenerator.Families;
using REX.ContentGenerator.Converters;
using REX.Common;
using REX.Common.DbNorm;

namespace REX.ContentGenerator.Converters
{
	class REXRebarBarTypeFactory : REXFamilyFactory
	{
		REXRebarShapeFactory		_ShapeFactory;
		BarNormDbAccessClass		_NormDbAccess;
		/// <summary>
		/// The accessor is created on first use. If its Interface is null, the error goes to the
		/// settings and that Interface is returned as is.
		/// </summary>
		IBarNormDbAccess			NormDbAccess {
			get{
				if (_NormDbAccess == null){
					_NormDbAccess = new BarNormDbAccessClass();
					if (_NormDbAccess.Interface == null)
						_Settings.Error("IBarNormDbAccess instance not created.");
				}
				return _NormDbAccess.Interface;
			}
		}

		public REXRebarBarTypeFactory(RexConversionSettings Settings, REXRebarShapeFactory shape):
			base(Settings,ECategoryType.REBAR_BARTYPE)
		{
			_ShapeFactory = shape;
		}

		protected override REXFamilyType CreateNewREXFamily()
		{
			return new REXFamilyType_RebarBarType();
		}

		/// <summary>
		/// The base search runs without defaults first. Only when it finds nothing and
		/// assignDefault is set does the nearest-diameter fallback run; null or empty families give
		/// null.
		/// </summary>
		public override REXFamilyType FindFamily(REXFamilyType pattern,List<REXFamilyType> families, bool assignDefault)
		{
			REXFamilyType findOutType = base.FindFamily(pattern,families,false);
			if (findOutType != null || !assignDefault)
				return findOutType;
			if ((families != null) && (families.Count > 0)){
				var rebarPattern = pattern as REXFamilyType_RebarBarType;
				// Ensure that only families of the same STEEL are used
				var filteredFamilies = FilterFamiliesByGrade(families, rebarPattern.Parameters.Steel);
				if (filteredFamilies.Count == 0)
					filteredFamilies.AddRange(families);//if no families found we choose from all for given diameter
				// Sorted by ascending diameter, the loop keeps the last diameter below the pattern
				// and stops at the first larger one. With 10, 12 and 16 available, pattern 14
				// gives 12, pattern 8 gives 10 (the first entry), and pattern 20 gives 16.
				filteredFamilies.Sort(CompareRebarTypes);
				REXFamilyType defFamily = filteredFamilies[0];
				for (int i = 0; i < filteredFamilies.Count; i++){
					REXFamilyType_RebarBarType type = filteredFamilies[i] as REXFamilyType_RebarBarType;
					if (Math.Abs(type.Parameters.BarDiameter - rebarPattern.Parameters.BarDiameter) < 0.0001){ // menej ako 0.1mm je roznica, uz sa berie exact match
						defFamily = type;
						break;
					} else {
						if (type.Parameters.BarDiameter > rebarPattern.Parameters.BarDiameter)
							break;
					}
					defFamily = type;
				}
				return defFamily;
			}
			return null;
		}

		/// <summary>
		/// Filters families by steel grade (e.g., "500", "300").
		/// </summary>
		private List<REXFamilyType> FilterFamiliesByGrade(List<REXFamilyType> families, string steel)
		{
			var filtered = new List<REXFamilyType>();
			// An empty grade yields no matches, which makes FindFamily fall back to all families.
			if (string.IsNullOrEmpty(steel))
				return filtered;
			// Both sides are lowercased, so "B500C" and "500" match each other in either
			// direction.
			string steelLower = steel.ToLower();
			foreach (var f in families){
				var rebarType = f as REXFamilyType_RebarBarType;
				string familySteel = rebarType.Parameters.Steel.ToLower();
				// Match if family steel contains the grade or vice versa (flexible for "B500C" vs "500")
				if (familySteel == steelLower || familySteel.Contains(steelLower) || steelLower.Contains(familySteel))
					filtered.Add(rebarType);
			}
			return filtered;
		}

		public override void Close()
		{
			// The accessor is released only if it was ever created.
			if (_NormDbAccess != null)
				_NormDbAccess.Release();
		}

		public override REXFamilyType GetFamily(REXDBDescription DBdesc, EElementType el, EMaterial mat){
			REXFamilyType_RebarBarType barType = new REXFamilyType_RebarBarType();
			barType.ElementType = el;
			string path = Path.Combine(DBdesc.Directory,DBdesc.DBName + GetExt());

			REXRebarBarTypeDescription rebarDesc = DBdesc as REXRebarBarTypeDescription;
			// Returns null unless the description is a rebar bar type with non-empty BarSize and
			// Steel and the file exists. The first steel and diameter whose names both match are
			// used.
			if (rebarDesc == null || rebarDesc.BarSize == "" || rebarDesc.Steel == "" || !File.Exists(path))
				return null;
			IBarNormDbAccess db = NormDbAccess;
			db.Load(path);
			int steelCount = db.SteelSize();
			for (int i = 0; i < steelCount; i++){
				int diamCount = db.Steel_DiamSize(i);
				if (db.GetSteel(i) != rebarDesc.Steel)
					continue;
				for (int j = 0; j < diamCount; j++){
					if (db.GetSteelDiam_Name(i, j) != rebarDesc.BarSize)
						continue;
					barType.Description = GetRebarBarTypeDescription(i,j);
					barType.Parameters.DBName = DBdesc.DBName;
					return barType;
				}
			}
			return null;
		}

		/// <summary>
		/// Every steel-and-diameter pair becomes a family with UNKNOWN element type, kept only if
		/// the filter validates it when a filter is given. A missing file gives an empty list.
		/// </summary>
		public override List<REXFamilyType> GetAllFamilies(string dir, string dbname, REXContentFilter filter, bool forMapping)
		{
			List<REXFamilyType> list = new List<REXFamilyType>();
			string path = Path.Combine(dir,dbname + GetExt());
			if (File.Exists(path)){
				IBarNormDbAccess db = NormDbAccess;
				db.Load(path);
				int steelCount = db.SteelSize();
				for (int i = 0; i < steelCount; i++){
					int diamCount = db.Steel_DiamSize(i);
					for (int j = 0; j < diamCount; j++){
						REXFamilyType_RebarBarType barType = new REXFamilyType_RebarBarType();
						barType.ElementType = EElementType.UNKNOWN;
						barType.Description = GetRebarBarTypeDescription(i,j);
						barType.Parameters.DBName = dbname;
						if (filter != null){
							if (filter.ValidateDescription(barType.Description))
								list.Add(barType);
						} else
							list.Add(barType);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Throws when obj is not a rebar bar type, or when its non-null Description is not a rebar
		/// description; a null Description gives an empty list. With MultiSearch off, the first
		/// matching entry is returned alone.
		/// </summary>
		public override List<REXDBDescription> GetDBList(REXFamilyType obj, string dbname, string dir)
		{
			REXFamilyType_RebarBarType barType = obj as REXFamilyType_RebarBarType;
			List<REXDBDescription> list = new List<REXDBDescription>();
			if (barType != null){
				if (barType.Description != null){
					REXRebarBarTypeDescription rebarDesc = obj.Description as REXRebarBarTypeDescription;
					if (rebarDesc != null){
						string path = Path.Combine(dir, dbname + GetExt());
						if (File.Exists(path))
						{
							IBarNormDbAccess db = NormDbAccess;
							db.Load(path);
							int steelCount = db.SteelSize();
							for (int i = 0; i < steelCount; i++)
							{
								int diamCount = db.Steel_DiamSize(i);
								if (db.GetSteel(i) != rebarDesc.Steel)
									continue;
								for (int j = 0; j < diamCount; j++)
								{
									if (db.GetSteelDiam_Name(i, j) != rebarDesc.BarSize)
										continue;
									REXRebarBarTypeDescription desc = GetRebarBarTypeDescription(i, j);
									desc.DBName = dbname;
									desc.Directory = dir;
									list.Add(desc);
									if (!_Settings.MultiSearch)
										return list;
								}
							}
						}
					}
					else
						throw new ExceptionContentGenerator(typeof(REXRebarBarTypeDescription));
				}
			} else
				throw new ExceptionContentGenerator(typeof(REXFamilyType_RebarBarType));
			return list;
		}

		/// <summary>
		/// For 90, 135 and 180 degree hooks, half the bend diameter plus the bar diameter is
		/// subtracted. A bend of 40, diameter of 10 and length of 150 give 150 - (20 + 10) = 120.
		/// Other angles return the length unchanged.
		/// </summary>
		private double GetStraightLengthOfDiffrenceHook(double diameter, double hookBend, double angle, double lengthInGabarit)
		{
			EHookAngles standartAngle = GeneralFunctions.GetAngleDeg(angle);
			double length = 0;
			if (standartAngle == EHookAngles.angle90)
			{
				length = hookBend / 2 + diameter;
			}
			else if (standartAngle == EHookAngles.angle135)
			{
				length = hookBend / 2 + diameter;
			}
			else if (standartAngle == EHookAngles.angle180)
			{
				length = hookBend / 2 + diameter;
			}
			return lengthInGabarit - length;
		}



		/// <summary>
		/// Compares rebar types by diameter.
		/// </summary>
		private static int CompareRebarTypes(REXFamilyType rebarType1, REXFamilyType rebarType2)
		{
			return ((REXFamilyType_RebarBarType)rebarType1).Parameters.BarDiameter.CompareTo(((REXFamilyType_RebarBarType)rebarType2).Parameters.BarDiameter);
		}
		/// <summary>
		/// Get rebar description by steel and diameter index
		/// </summary>
		private REXRebarBarTypeDescription GetRebarBarTypeDescription(int steel, int diam)
		{
			IBarNormDbAccess normDb = NormDbAccess;
			int metric = normDb.IsMetric();
			string steelName = normDb.GetSteel(steel);
			REXRebarBarTypeDescription desc = new REXRebarBarTypeDescription();
			desc.Steel = steelName;
			desc.BarSize = normDb.GetSteelDiam_Name(steel, diam);
			// The norm's plain-bar flag counts as plain only when it equals 1.
			desc.PlainBar = normDb.GetSteelDiam_IsPlain(steel, diam) == 1;
			desc.Mass = RecalculateMass(normDb.GetSteelDiam_Mass(steel, diam), metric);
			desc.CharacteristicYieldStress = RecalculateStress(normDb.GetSteelDiam_Stress(steel, diam), metric);
			// Hook and bend values depend on the flags current at read time. Standard values are
			// read with both flags off, stirrup values with stirrup on, then the two seismic sets
			// follow.
			normDb.SetIsSeismic(0);
			normDb.SetIsStirrup(0);
			desc.BarDiameter = RecalculateDimension(normDb.GetSteelDiam(steel, diam), metric);
			desc.StandardBendDiamHook = RecalculateDimension(normDb.GetSteelDiam_HookBendDiam(steel, diam), metric);
			desc.StandardBendDiamBar = RecalculateDimension(normDb.GetSteelDiam_BendDiam(steel, diam), metric);
			// The effective bend diameter is the smaller of the hook and bar bend diameters.
			desc.StandardBendDiameter = Math.Min(desc.StandardBendDiamHook, desc.StandardBendDiamBar);
			SetHookLength(steel, diam, desc, false, false, metric, desc.StandardBendDiamHook , desc.BarDiameter);
			normDb.SetIsStirrup(1);
			desc.StirrupBendDiamHook = RecalculateDimension(normDb.GetSteelDiam_HookBendDiam(steel, diam), metric);
			desc.StirrupBendDiamBar = RecalculateDimension(normDb.GetSteelDiam_BendDiam(steel, diam), metric);
			desc.StirrupBendDiameter = Math.Min(desc.StirrupBendDiamHook, desc.StirrupBendDiamBar);
			SetHookLength(steel, diam, desc, false, true, metric, desc.StirrupBendDiamHook, desc.BarDiameter);
			normDb.SetIsSeismic(1);
			// The hook bend diameter is read again under the seismic flag, so each seismic case
			// takes the norm's seismic value.
			SetHookLength(steel, diam, desc, true, true, metric, RecalculateDimension(normDb.GetSteelDiam_HookBendDiam(steel, diam), metric), desc.BarDiameter);
			normDb.SetIsStirrup(0);
			SetHookLength(steel, diam, desc, true, false, metric, RecalculateDimension(normDb.GetSteelDiam_HookBendDiam(steel, diam), metric), desc.BarDiameter);
			desc.MaxLength = RecalculateDimension(normDb.GetSteelDiam_MaxLength(steel, diam), metric);
			return desc;
		}
		private void SetHookLength(int steel, int diamIndex, REXRebarBarTypeDescription desc, bool seismic, bool stirrup, int metric, double bendDiam, double diameter)
		{
			IBarNormDbAccess normDb = NormDbAccess;
			// Angles that map to angleUser are skipped. When the norm's hook-length mode is 1,
			// each tabled length is reduced to its straight part, and the description is told so
			// through the last argument.
			double angles = normDb.HookAngleSize();
			int mode = normDb.GetHookLenMode();
			bool straightDif = mode == 1;
			for (int j = 0; j < angles; j++)
			{
				double angle = normDb.GetHookAngle(j);
				EHookAngles hookAngle = GeneralFunctions.GetAngleDeg(angle);
				if (hookAngle == EHookAngles.angleUser)
					continue;
				double length = RecalculateDimension(normDb.GetSteelDiam_HookLength(steel, diamIndex, j), metric);
				if (mode == 1)
				{
					length = GetStraightLengthOfDiffrenceHook(diameter, bendDiam, angle, length);
				}
				desc.SetHookLength(stirrup, seismic, hookAngle, length, straightDif);
			}
		}

		/// <summary>
		/// Metric norms (metric == 1) give dimensions in millimetres; any other value means inches.
		/// Both are converted to base units.
		/// </summary>
		private double RecalculateDimension(double val, int metric)
		{
			if (metric == 1)
			{
				val = _Settings.GetBaseFromInterface("mm", val, 1);
			}
			else
			{
				val = _Settings.GetBaseFromInterface("in", val, 1);
			}
			return val;
		}

		/// <summary>
		/// Metric mass is already in the base unit and returned unchanged. Imperial lb/ft, and
		/// stress in MPa or psi, are converted to base units.
		/// </summary>
		private double RecalculateMass(double val, int metric)
		{
			if (metric == 1)
			{
				return val;
			}
			val = _Settings.GetBaseFromInterface("lb/ft", val, 1);
			return val;
		}

		private double RecalculateStress(double val, int metric)
		{
			if (metric == 1)
			{
				return _Settings.GetBaseFromInterface("MPa", val, 1);
			}
			val = _Settings.GetBaseFromInterface("psi", val, 1);
			return val;
		}
	}
}
