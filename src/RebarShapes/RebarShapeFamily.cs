/*
 * Maps Revit rebar shapes, given either as RebarShape elements or as Rebar bars through their
 * shape, to REX rebar shape family types and back. Incoming shapes are wrapped in certified nodes,
 * and their descriptions are built from DB parameters plus the style and hooks read off the shape.
 * Outgoing requests first look for a certified shape with the same DB name and code and use it as
 * a template. Otherwise a library shape family is copied to a temp folder, loaded, used as the
 * template and deleted. The new shape is then rebuilt with the requested style and hooks, renamed
 * and filled with parameters. For bar codes that IsStandardBarCode accepts, hook start and end are
 * swapped and orientations inverted in both reading and writing, so the two directions undo each
 * other.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;

using REX.ContentGenerator.Families;
using REX.ContentGenerator.Converters;

namespace RebarShapes
{
	/// <summary>
	/// <para>Handler to manage rebar shapes (object) form the model.</para>
	/// </summary>
	class RebarShapeFamily : CertificationFamilies.CertificationFamilyBase
	{
		/// <summary>
		/// Used by CreateRebarHook to create hook types through the generic element factory; the
		/// parameterless constructor leaves it null.
		/// </summary>
		private ElementCreator m_FactoryHook;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Settings">Settings</param>
		/// <param name="FactoryHook">link to methods hook, used for RTE clear</param>
		public RebarShapeFamily(GeneratorSettings Settings, ElementCreator FactoryHook) : base(Settings)
		{
			m_FactoryHook = FactoryHook;
		}

		/// <summary>
		/// Passes null settings and a null factory hook to the main constructor.
		/// </summary>
		public RebarShapeFamily() : this(null, null) { }

		/// <summary>
		/// returns true if this handler can handle REXFamilyType
		/// </summary>
		/// <param name="_FamilyREX"></param>
		/// <returns></returns>
		public override bool HasValidShapeCode(REXFamilyType _FamilyREX, ECategoryType _CategoryREX)
		{
			// Only REX rebar shape types qualify; any other type returns false without consulting
			// the shape library.
			REXFamilyType_RebarShape fam = _FamilyREX as REXFamilyType_RebarShape;
			if (fam == null)
				return false;

			string path;

			// The reported path is not needed here; only whether the code and DB name resolve to a
			// library shape matters. CreateRebarShapeREVIT uses the same call and copies the file
			// at that path.
			return RebarUtilities.IsRebarShape(fam.Parameters.Code, fam.Parameters.DBName, out path);
		}

		/// <summary>
		/// returns list of Revit types that should be provided for InitUps after the list of known elements is reset.
		/// If a type is not in the list, no initialized elements of this type are provided. (improves performance)
		/// <para>In this handler, list of types is returned as { RebarShape }.</para>
		/// </summary>
		/// <returns>FamilyType[]</returns>
		public override Type[] GetRevitTypesForInit()
		{
			return new Type[] { typeof(RebarShape) };
		}

		/// <summary>
		/// Return existing name from the document.
		/// </summary>
		public override List<string> GetExistingNames(REXFamilyType _FamilyREX, bool Certified)
		{
			// Names are collected from rootNode only; the family type and Certified arguments do
			// not affect the result.
			return this.RTE_GetExistingNames<RebarShape>(rootNode);
		}

		/// <summary>
		/// returns the rebar shape of the element
		/// </summary>
		/// <param name="_Element"></param>
		/// <returns></returns>
		public override Element ToRebarShape(Element _Element)
		{
			// A RebarShape is returned as is, a Rebar yields the shape it uses, and any other
			// element gives null.
			RebarShape rebar_shape = _Element as RebarShape;

			if (rebar_shape != null)
				return rebar_shape;

			Rebar rebar = _Element as Rebar;

			if (rebar != null)
				return rebar.RebarShape;

			return null;
		}


		/// <summary>
		/// Adds element to list of added. Must be implemented in specific handler.
		/// </summary>
		public override bool AddElement2FamList(Element _element)
		{
			// Rebar instances are refused here even though ValidateElement accepts them; only
			// shape elements are registered.
			RebarShape rebar_shape = _element as RebarShape;

			if (rebar_shape == null)
				return false;

			// Looks up the REX type for the shape under the rebar shape category, then registers
			// it with a deep parameter update.
			REXFamilyType fam = GetFamily(_element, ECategoryType.REBAR_SHAPE);

			AddElement2FamList(_element, fam, true);

			return true;
		}

		/// <summary>
		/// Adds element to list of added. Must be implemented in specific handler.
		/// </summary>
		public override bool AddElement2FamList(Element _element, REXFamilyType _FamType, bool _DeepUpd)
		{

			RebarShape rebar_shape = _element as RebarShape;

			if (rebar_shape == null)
				return false;

			// A missing family type counts as uncertified.
			bool certif = _FamType != null && _FamType.Certified;

			CertificationNode familyList = GetCertificationNode(certif);

			REXFamilyRvtFamily<RebarShape> fam_rvt = new REXFamilyRvtFamily<RebarShape>(rebar_shape, _FamType);

			REXFamilyType_RebarShape fam_shape = _FamType as REXFamilyType_RebarShape;

			// Only REX rebar shape types are stored and registered; for any other type the method
			// still returns true but nothing is added to the node.
			if (fam_shape != null) // certified
			{
				RVTFamilyCompositeLevel<RebarShape> family = new RVTFamilyCompositeLevel<RebarShape>(familyList, "RebarElement", _element.Name, fam_rvt);

				familyList.Add(family);

				RegisterCertifiedElement(_element, fam_shape);

				if (_DeepUpd)
					UpdateRVTParameters(_element, _element, fam_shape);
			}

			return true;
		}

		protected override String GetFamilyName(Element _Element)
		{
			return "";
		}

		protected override REXFamilyType CreateNewREXFamily()
		{
			return new REXFamilyType_RebarShape();
		}

		protected override ECategoryType GetCategory()
		{
			return ECategoryType.REBAR_SHAPE;
		}

		protected override EMaterial GetMaterial(Element _Element)
		{
			return EMaterial.UNKNOWN;
		}

		protected override REXDescription GetCertifiedDescription(DbParameters _DBSpecificParams, Element _Element)
		{
			// Both a "signature" entry and a non-empty "db" entry are required; without either the
			// element gets no certified description.
			Object sigData = _DBSpecificParams.GetData("signature");
			if (sigData == null)
				return null;

			Object dbData = _DBSpecificParams.GetData("db");
			if (dbData == null || dbData.ToString() == "")
				return null;

			// ToRebarShape resolves both a shape and a bar, so hook and style data always come
			// from a shape element.
			RebarShape rshape = (RebarShape)ToRebarShape(_Element);

			REXRebarShapeDescription desc = new REXRebarShapeDescription();

			// стандарт оболочки
			String strVal;
			if (_DBSpecificParams.GetValue("db", out strVal))
				desc.DBName = strVal;

			// код оболочки
			if (_DBSpecificParams.GetValue("Code", out strVal))
				desc.Code = strVal;

			// Dimensions default to the incoming DB parameters; for a Rebar they come from the bar
			// through GetShapeParams, so the description holds the bar's own values.
			DbParameters recalcParam = _DBSpecificParams;

			Rebar rebar = _Element as Rebar;
			if (rebar != null)
				recalcParam = GetShapeParams(rebar);

			// Each incoming column is written into the dimension of the same name with its raw
			// data.
			foreach (REX.Common.ADO.DTableDataObject rebar_param in recalcParam.GetIncomeParams().DataList)
			{
				desc.Dimensions.SetValue(rebar_param.column, rebar_param.data);
			}

			// Style and hook data are filled last, from the resolved shape.
			UpdateREXParameters(desc, rshape);

			return desc;
		}

		protected override REXDescription GetUnCertifiedDescription(Element _Element)
		{
			// Uncertified elements get a description with default values only.
			return new REXRebarShapeDescription();
		}

		/// <summary>
		/// template is copied or new one is created.
		/// </summary>
		public override REXDescription Recalculate(REXDescription _desc, bool fromREXtoREVIT, ECategoryType category, bool clone)
		{
			REXRebarShapeDescription currPar, sourcePar = _desc as REXRebarShapeDescription;

			// With clone the input is left untouched and a copy receives the converted values;
			// without it the values are converted in place, because currPar and sourcePar are the
			// same object.
			if (clone)
				currPar = new REXRebarShapeDescription(sourcePar);
			else
				currPar = _desc as REXRebarShapeDescription;

			if (currPar != null)
			{
				// Both branches read each dimension by name from the source and write it to the
				// target. They differ only in direction: Convert for REX to Revit, ConvertBack for
				// the reverse. Enumerating Dimensions yields PropertyInfo objects, which the loop
				// relies on.
				if (fromREXtoREVIT)
				{
					//зеркалирование
					foreach (object cp in currPar.Dimensions)
					{
						PropertyInfo prop = cp as PropertyInfo;

						// Reading from sourcePar means a clone gets the original's values
						// converted, while without clone each value is converted once in place.
						double currVal = (double)sourcePar.Dimensions.GetValue(prop.Name);
						// окончательное преобразовывание
						currVal = RebarUtilities.Convert(currVal, 1, "UC_StructureDim");

						prop.SetValue(currPar.Dimensions, currVal, null);
					}
				}
				else
				{
					//зеркалирование
					foreach (object cp in currPar.Dimensions)
					{
						PropertyInfo prop = cp as PropertyInfo;

						double currVal = (double)sourcePar.Dimensions.GetValue(prop.Name);
						// окончательное преобразовывание
						currVal = RebarUtilities.ConvertBack(currVal, 1, "UC_StructureDim");

						prop.SetValue(currPar.Dimensions, currVal, null);
					}
				}
			}

			return currPar;
		}

		/// <summary>
		/// возвращает true если элемент RevitAPI нужного типа
		/// </summary>
		/// <param name="_Element"></param>
		/// <returns></returns>
		public override bool ValidateElement(Element _Element)
		{
			// Accepts the same two element kinds that ToRebarShape can resolve.
			RebarShape rebar_shape = _Element as RebarShape;

			if (rebar_shape != null)
				return true;

			Rebar rebar = _Element as Rebar;

			if (rebar != null)
				return true;

			return false;
		}

		protected override Element FindElementInProject(REXFamilyType _Type)
		{
			REXRebarShapeDescription rshape_desc = _Type.Description as REXRebarShapeDescription;

			if (rshape_desc != null)
			{
				// Only certified shapes are searched.
				CertificationNode families = GetCertificationNode(true); // certified families

				if (families != null)
				{
					foreach (CertificationNode node in families)
					{
						RVTFamilyCompositeLevel<RebarShape> family = node as RVTFamilyCompositeLevel<RebarShape>;

						if (family != null)
						{
							REXRebarShapeDescription family_desc = family.FamilyRvtREX.FamilyREX.Description as REXRebarShapeDescription;

							// the types are equal and parameter values are equal
							if (_Type.TypeName == "" || family.FamilyRvtREX.FamilyREX.GetTypeKey() == _Type.GetTypeKey())
							{
								// DB name, code, stirrup flag and both hook angles must all match
								// before orientations are checked.
								if (rshape_desc.DBName == family_desc.DBName && rshape_desc.Code == family_desc.Code
									&& rshape_desc.Stirrup == family_desc.Stirrup && rshape_desc.HookStart == family_desc.HookStart
									&& rshape_desc.HookEnd == family_desc.HookEnd)
								{
									// An orientation matters only when its hook exists. For
									// example, a request with HookEnd none and HookOrientEnd left
									// still matches a stored shape whose end orientation is right.
									if (rshape_desc.HookOrientEnd == family_desc.HookOrientEnd || rshape_desc.HookEnd == EHookAngles.none)
									{
										if (rshape_desc.HookOrientStart == family_desc.HookOrientStart || rshape_desc.HookStart == EHookAngles.none)
										{
											// The first match in node order wins.
											return family.FamilyRvtREX.RvtElement;
										}
									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		protected override Element CreateElementInProject(REXFamilyType _Type, Element _ParElement)
		{
			REXFamilyType_RebarShape rebarshape = _Type as REXFamilyType_RebarShape;

			if (rebarshape == null)
				return null;

			return CreateRebarShapeREVIT(rebarshape);
		}

		protected override Boolean IfNameExist(String _Name)
		{
			// Walks every node group under rootNode, certified or not, and compares Revit element
			// names with exact string equality.
			foreach (CertificationNode families in rootNode) // all families
			{
				// find mine family
				foreach (CertificationNode node in families)
				{
					RVTFamilyCompositeLevel<RebarShape> fam = node as RVTFamilyCompositeLevel<RebarShape>;

					if (fam != null)
					{
						if (fam.FamilyRvtREX.RvtElement.Name == _Name)
							return true;
					}
				}
			}

			return false;
		}

		protected override List<String> GetCategoryNames(Boolean _ForInsert)
		{
			List<String> vCats = new List<String>();

			vCats.Add("REX.Content.Identity.RebarShapes");

			return vCats;
		}

		protected override List<BuiltInCategory> GetCategoryEnums(Boolean _ForInsert)
		{
			List<BuiltInCategory> vCats = new List<BuiltInCategory>();

			// The single category returned is project information, not a rebar category.
			vCats.Add(BuiltInCategory.OST_ProjectInformation);

			return vCats;
		}

		protected override REXFamilyRvtFamily<Element> ConvertToFamily(CertificationNode _fam)
		{
			RVTFamilyCompositeLevel<RebarShape> fam = _fam as RVTFamilyCompositeLevel<RebarShape>;

			// Rewraps the node's Revit shape and REX type with the element typed as Element.
			return new REXFamilyRvtFamily<Element>(fam.FamilyRvtREX.RvtElement, fam.FamilyRvtREX.FamilyREX);
		}

		protected override String GetParameterName()
		{
			return "REX.Content.Identity.RebarShapes";
		}

		#region static

		/// <summary>
		/// True only for listed stamp and code pairs; unknown stamps return false and matching is
		/// exact and case-sensitive. For example, ("barlib7_bs", "14") is true but ("barlib7_nf",
		/// "14") is false. The result decides whether hook start and end are swapped when reading
		/// and creating shapes.
		/// </summary>
		public static bool IsStandardBarCode(String _Stamp, String _Code)
		{
			switch (_Stamp)
			{
				case "barlib7_nf":
				case "barlib7_ns":
				case "barlib7_iso":
				case "barlib7_bs":

					switch (_Code)
					{
						case "00":
						case "11":
						case "12":
						case "13":
						case "15":
						case "21":
						case "25":
						case "26":
						case "31":
						case "41":
						case "99-4":
						case "Round":
							return true;
					}

					// When the shared list has no match, only the "barlib7_bs" stamp gets a second
					// list of codes.
					if (_Stamp == "barlib7_bs")
					{
						switch (_Code)
						{
							case "14":
							case "22":
							case "23":
							case "27":
							case "28":
							case "34":
							case "63":
							case "64":
								return true;
						}
					}

					break;

				case "barlib7_aci":

					switch (_Code)
					{
						case "7":
						case "8":
						case "12":
						case "16":
						case "17":
						case "18":
						case "24":
						case "S1":
						case "S2":
						case "S3":
						case "S4":
						case "S5":
						case "S6":
						case "S7":
						case "S8":
						case "S9":
						case "S10":
						case "S11":
						case "T1":
						case "T2":
						case "T6":
						case "T7":
						case "T8":
						case "43":
						case "41":
						case "42":
							return true;
					}

					break;

				case "barlib7_sabs":

					switch (_Code)
					{
						case "20":
						case "32":
						case "33":
						case "34":
						case "35":
						case "36":
						case "38":
						case "39":
						case "41":
						case "42":
						case "45":
						case "49":
						case "52":
						case "55":
						case "72":
						case "85":
							return true;
					}

					break;
			}

			return false;
		}

		#endregion

		#region shape, parameters

		private void UpdateREXParameters(REXRebarShapeDescription desc, RebarShape rshape)
		{
			// For standard codes Revit hook index 0 becomes the REX end and index 1 the start,
			// with orientation inverted: Right becomes left and anything else right. For example,
			// index 1 Right at 90 degrees gives HookOrientStart left and HookStart angle90.
			bool exchangeHookDimensions = IsStandardBarCode(desc.DBName, desc.Code);

			// The stirrup flag is set only for the StirrupTie style.
			desc.Stirrup = rshape.RebarStyle == RebarStyle.StirrupTie;

			int angle;

			if (exchangeHookDimensions)
			{
				desc.HookOrientStart = rshape.GetHookOrientation(1) == RebarHookOrientation.Right ? EHookOrient.left : EHookOrient.right;
				desc.HookOrientEnd = rshape.GetHookOrientation(0) == RebarHookOrientation.Right ? EHookOrient.left : EHookOrient.right;

				angle = rshape.GetHookAngle(1);
				desc.HookStart = GetHookAngles(angle);
				angle = rshape.GetHookAngle(0);
				desc.HookEnd = GetHookAngles(angle);
			}
			else
			{
				// Inside this branch exchangeHookDimensions is always false, so the extra condition has
				// no effect; index 0 is the start and orientations map directly.
				desc.HookOrientStart = rshape.GetHookOrientation(0) == RebarHookOrientation.Left && !exchangeHookDimensions ? EHookOrient.left : EHookOrient.right;
				// In the direct mapping Left becomes left and anything else right.
				desc.HookOrientEnd = rshape.GetHookOrientation(1) == RebarHookOrientation.Left ? EHookOrient.left : EHookOrient.right;

				angle = rshape.GetHookAngle(0);
				desc.HookStart = GetHookAngles(angle);
				angle = rshape.GetHookAngle(1);
				desc.HookEnd = GetHookAngles(angle);
			}
		}

		private RebarShape CreateRebarShape(REXRebarShapeDescription desc, RebarShape rshape, Document rvtDoc)
		{
			// Mirrors UpdateREXParameters, so a description read from a shape recreates the same
			// hooks.
			bool exchangeHookDimensions = IsStandardBarCode(desc.DBName, desc.Code);

			RebarStyle style = desc.Stirrup ? RebarStyle.StirrupTie : RebarStyle.Standard;

			RebarHookOrientation hookStart, hookEnd;
			int hookStArg, hookEnArg;

			if (exchangeHookDimensions)
			{
				// For standard codes the REX end feeds the Revit start and the REX start feeds the
				// Revit end, with right giving Left and left giving Right. Round trip: Revit start
				// Right is read as HookOrientEnd left, which is written back as Revit start Right.
				hookStart = desc.HookOrientEnd == EHookOrient.right ? RebarHookOrientation.Left : RebarHookOrientation.Right;
				hookEnd = desc.HookOrientStart == EHookOrient.right ? RebarHookOrientation.Left : RebarHookOrientation.Right;
				hookStArg = GetHookAngles(desc.HookEnd);
				hookEnArg = GetHookAngles(desc.HookStart);
			}
			else
			{
				hookStart = desc.HookOrientStart == EHookOrient.left ? RebarHookOrientation.Left : RebarHookOrientation.Right;
				hookEnd = desc.HookOrientEnd == EHookOrient.left ? RebarHookOrientation.Left : RebarHookOrientation.Right;
				hookStArg = GetHookAngles(desc.HookStart);
				hookEnArg = GetHookAngles(desc.HookEnd);
			}

			// Geometry, the multiplanar definition and the higher end come from the template
			// shape. Only style and hooks are replaced, and attachment is fixed at InteriorFace.
			RebarShapeDefinition shapeDef = rshape.GetRebarShapeDefinition();
			RebarShapeMultiplanarDefinition shapeMultDef = rshape.GetMultiplanarDefinition();
			StirrupTieAttachmentType attachment = StirrupTieAttachmentType.InteriorFace;
			int higherEnd = rshape.HigherEnd;

			return RebarShape.Create(rvtDoc, shapeDef, shapeMultDef, style, attachment, hookStArg, hookStart, hookEnArg, hookEnd, higherEnd);
		}

		/// <summary>
		/// 0 maps to none, and any angle other than 0, 90, 135 or 180 becomes angleUser.
		/// </summary>
		private EHookAngles GetHookAngles(int angle)
		{
			switch (angle)
			{
				case 90:
					return EHookAngles.angle90;
				case 135:
					return EHookAngles.angle135;
				case 180:
					return EHookAngles.angle180;
				case 0:
					return EHookAngles.none;
				default:
					return EHookAngles.angleUser;
			}
		}

		/// <summary>
		/// none and angleUser both give 0, so a custom angle is written back as 0.
		/// </summary>
		private int GetHookAngles(EHookAngles angle)
		{
			switch (angle)
			{
				case EHookAngles.angle90:
					return 90;
				case EHookAngles.angle135:
					return 135;
				case EHookAngles.angle180:
					return 180;
			}

			return 0;
		}

		private RebarHookType CreateRebarHook(EHookAngles angle, bool stirrup, bool seismic)
		{
			// No hook type is made for none or user angles.
			switch (angle)
			{
				case EHookAngles.none:
				case EHookAngles.angleUser:
					return null;
			}

			// Other angles produce a REX hook type with multiplier 1, created through the factory
			// hook; a result that is not a RebarHookType yields null.
			REXFamilyType_RebarHook hook = new REXFamilyType_RebarHook();

			hook.Parameters.Angle = angle;
			hook.Parameters.Multiplier = 1;
			hook.Parameters.Seismic = seismic;
			hook.Parameters.Stirrup = stirrup;

			Element el = m_FactoryHook.CreateElement(hook, ECategoryType.REBAR_HOOK, true);

			return el as RebarHookType;
		}

		#endregion

		#region create element

		private RebarShape FindRebarShape(REXFamilyType_RebarShape _type)
		{
			// A looser match than FindElementInProject: only DB name and code are compared, and
			// the first certified match is returned. Hooks and style are not compared because the
			// caller rebuilds them from the request.
			REXRebarShapeDescription des = _type.Parameters;

			if (des != null)
			{
				CertificationNode families = GetCertificationNode(true); // certified families

				if (families != null)
				{
					foreach (CertificationNode node in families)
					{
						RVTFamilyCompositeLevel<RebarShape> family = node as RVTFamilyCompositeLevel<RebarShape>;

						if (family != null)
						{
							REXRebarShapeDescription f_des = family.FamilyRvtREX.FamilyREX.Description as REXRebarShapeDescription;

							if (des.DBName == f_des.DBName && des.Code == f_des.Code)
							{
								return family.FamilyRvtREX.RvtElement;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// create the element
		/// </summary>
		/// <param name="_type">rebar shape type</param>
		/// <returns></returns>
		private RebarShape CreateRebarShapeREVIT(REXFamilyType_RebarShape _type)
		{

			RebarShape elem = FindRebarShape(_type);

			RebarShape rshape = null;

			string familyName = BuildFamilyName(_type);

			// Hook types are requested only when no explicit hook length is set; the created
			// elements are not used further in this method.
			if (_type.Parameters.HookLengthStart == null)
				CreateRebarHook(_type.Parameters.HookStart, _type.Parameters.Stirrup, false);

			if (_type.Parameters.HookLengthEnd == null)
				CreateRebarHook(_type.Parameters.HookEnd, _type.Parameters.Stirrup, false);

			// A found shape serves as the template and is kept. Otherwise the library family is
			// loaded, used as the template and then deleted.
			bool createNew = elem == null;

			if (createNew)
			{
				// поиск подходящего RebarShape
				string path;

				if (RebarUtilities.IsRebarShape(_type.Parameters.Code, _type.Parameters.DBName, out path))
				{
					Family fam = null; // rfa family

					// An empty built name stops the method before any file is copied.
					if (familyName == "")
						return null;
					// now file name is internal type name
					string tempPath = RebarUtilities.GetTempFolder();

					tempPath += "\\" + familyName + ".rfa"; // Family

					// The shape family is copied into the temp folder under the built type name,
					// so after loading, the loaded shape can be located by comparing its name with
					// familyName. An existing file of that name is overwritten.
					File.Copy(path, tempPath, true);

					// The temp copy, not the library file, is processed and loaded.
					CategoryService.ProjectFiles.FixBadLines(tempPath, true);

					path = tempPath;

					if (RebarUtilities.GetDocument().LoadFamily(path, out fam))
					{
						// If loading fails or no loaded shape has that name, rshape stays null and
						// the method returns null.
						foreach (RebarShape famRsh in RebarUtilities.GetDocument().RebarShapes)
						{
							if (famRsh.Name == familyName)
							{
								rshape = famRsh;
								break;
							}
						}
					}
				}
			}
			else // copy data from the found family
				rshape = elem;

			if (rshape != null)
			{
				// create copy
				RebarShape rshpCreate = CreateRebarShape(_type.Parameters, rshape, RebarUtilities.GetDocument());

				// Only a freshly loaded template is deleted; a certified shape used as the
				// template stays in the document.
				if (createNew)
				{
					// delete found element
					RebarUtilities.GetDocument().Delete(rshape);
				}

				if (rshpCreate != null)
				{
					// fill the parameter list
					rshpCreate.Name = familyName;

					UpdateParameters(_type.Parameters.Dimensions, rshpCreate);

					// update parameters
					DbParameters paramList = _type.Parameters.GetDBParams(true, false);
					UpdateParameters(rshpCreate, _type, paramList, true);

					return rshpCreate;
				}
			}

			return null;
		}

		/// <summary>
		/// For each dimension property with a same-named shape parameter, the parameter's double
		/// value is converted back and stored in the description. Properties without a matching
		/// parameter keep their values.
		/// </summary>
		private void UpdateParameters(REXRebarShapeDimensions dimens, RebarShape rshape)
		{
			foreach (object cp in dimens)
			{
				if (cp is PropertyInfo)
				{
					PropertyInfo prop = cp as PropertyInfo;

					Parameter par = rshape.get_Parameter(prop.Name);

					if (par != null)
					{

						double currVal = par.AsDouble();
						// окончательное преобразовывание
						currVal = RebarUtilities.ConvertBack(currVal, 1, "UC_StructureDim");

						prop.SetValue(dimens, currVal, null);
					}
				}
			}
		}

		protected String BuildFamilyName(REXFamilyType_RebarShape _type)
		{
			// A non-empty FamilyName is used as is, apart from the length cap.
			String familyName = _type.FamilyName;

			if (_type.FamilyName == "")
			{
				// Builds prefix-style - start - end - code. For example, DBName "barlib7_bs",
				// HookStart angle90 with left orientation, HookEnd none and Code "21" give "bs-" +
				// style text + " - 90xL - 0 - 21".
				int nPos = _type.Parameters.DBName.LastIndexOf("_");
				String prefix = "";

				// The prefix is the text after the last underscore; an underscore at index 0 or no
				// underscore gives no prefix.
				if (nPos > 0)
				{
					prefix = _type.Parameters.DBName.Substring(nPos + 1) + "-";
				}

				String sType = _type.Parameters.Stirrup ? RebarUtilities.GetClearREXSubstring("STIRRUP") : RebarUtilities.GetClearREXSubstring("STANDARD");
				String hookOrient = _type.Parameters.HookOrientStart == EHookOrient.left ? "L" : "R";

				String s_end, s_start;

				// angleUser prints as 0 but still gets an orientation suffix, such as "0xR",
				// because only none skips it.
				int angle = GetHookAngles(_type.Parameters.HookStart); s_start = angle.ToString();

				if (_type.Parameters.HookStart != EHookAngles.none)
				{
					s_start += "x" + hookOrient;
				}

				hookOrient = _type.Parameters.HookOrientEnd == EHookOrient.left ? "L" : "R";
				angle = GetHookAngles(_type.Parameters.HookEnd); s_end = angle.ToString();

				if (_type.Parameters.HookEnd != EHookAngles.none)
				{
					s_end += "x" + hookOrient;
				}

				// закончено
				familyName = prefix + sType + " - " + s_start + " - " + s_end + " - " + _type.Parameters.Code;
			}

			// ограничение сверху на 80 символов имени
			familyName = FixNameCharCountTo80(familyName);

			return familyName;
		}

		#endregion
	}

}
