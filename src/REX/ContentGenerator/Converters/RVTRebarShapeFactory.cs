/*
 * Converts between Revit RebarShape elements and REX rebar shape family types, in both directions.
 * Reading a shape builds a description from stored identity parameters plus the hook angles, hook
 * orientations and style in the shape's termination data. Creating a shape first looks for a
 * listed certified shape with the same database and code to use as a template. If none is listed,
 * it loads the configured .rfa through a temporary copy, uses the loaded shape as the template,
 * and deletes it afterwards. HookExChangeNeeded is consulted by both reading and creation, so
 * start and end hook data are swapped the same way in each direction.
 */
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters;
using System;
using System.Collections.Generic;
using REX.Foundation.GlobalResources;
using REX.Common.ADO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Reflection;
using System.IO;

internal class RVTRebarShapeFactory : RVTRebarFactoryCommon
{
    /// <summary>
    /// Used only by GetHook to obtain hook types. The parameterless constructor leaves it null.
    /// </summary>
    private RVTRebarHookFactory HookFactory;

    public RVTRebarShapeFactory(RvtConversionSettings Settings, RVTRebarHookFactory FactoryHook) : base(Settings) { HookFactory = FactoryHook; }
    public RVTRebarShapeFactory() : this(null,null) {}

	/// <summary>
	/// Supported only for rebar shape family types whose code and database name resolve to a family
	/// file through the settings. The resolved path itself is discarded here.
	/// </summary>
	public override bool IsElementSupported(REXFamilyType fam, ECategoryType category) {
        var fr = (fam as REXFamilyType_RebarShape);
        if (fr == null) return false;
        return _Settings.GetPath2RebarShapeRVTFamily(fr.Parameters.Code, fr.Parameters.DBName, out string path);
    }

    public override Type[] GetRevitTypesForInit() {
        return [typeof(RebarShape)];
    }

    public override List<string> GetExistingNames(REXFamilyType obj, bool type) { return GetExistingNames<RebarShape>(Rebars); }

	/// <summary>
	/// A Rebar is resolved to the RebarShape it references through GetShapeId. Any other element
	/// type gives null.
	/// </summary>
	public override Element GetElement4ParamIdentity(Element el) {
		if (el is RebarShape rebarShape) return rebarShape;
        if (el is Rebar rebarElement) {
            Element rs = rebarElement.Document.GetElement(rebarElement.GetShapeId());
            if (rs is RebarShape shape) return shape;
        }
        return null;
    }

    /// <summary>
    /// Looks up or builds the REX type for the shape in the rebar shape category, then registers
    /// both into the lists and the project dictionary.
    /// </summary>
    public override bool AddElement2FamList(Element el) {
        if (!(el is RebarShape rebarShape)) return false;
        REXFamilyType ft = GetFamily(el, ECategoryType.REBAR_SHAPE, true);
        AddElement2FamList(el, ft, true);
        return true;
	}

    /// <summary>
    /// Every RebarShape returns true. A child node is added under the certified or uncertified
    /// level only when ft is a rebar shape type. With a null ft the wrapper is built but never
    /// attached.
    /// </summary>
    public override bool AddElement2FamList(Element el, REXFamilyType ft, bool addToDict) {
        if (!(el is RebarShape rs)) return false;
        bool Certified = ft != null && ft.Certified;
		CompositeLevel cl = GetCompositeLevel(Certified);
		REXFamilyRvtFamily<RebarShape> ftRelement = new(rs, ft);
		if (ft is REXFamilyType_RebarShape REXObj) {
			RVTFamilyCompositeLevel<RebarShape> CL_child = new(cl, "RebarElement", rs.Name, ftRelement);
			cl.AddChild(CL_child);
			RegisterCertifiedInIdentityData(el, REXObj);
			if (addToDict) AddFamily2ProjectDictionary(el, el, REXObj);
		}
		return true;
	}

	protected override string GetFamilyName(Element el) { return ""; }
	protected override REXFamilyType CreateNewREXFamily() { return new REXFamilyType_RebarShape(); }
	protected override ECategoryType GetCategory() { return ECategoryType.REBAR_SHAPE; }
	protected override EMaterial GetMaterial(Element el) { return EMaterial.UNKNOWN; }

	/// <summary>
	/// A certified description needs a non-null "signature" and a non-empty "db" value; otherwise
	/// null is returned. For a Rebar, dimension values come from the rebar's own parameters instead
	/// of source, while hooks and style always come from the resolved shape.
	/// </summary>
	protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el) {
		if (source.GetObject("signature") != null) {
			object Sdb = source.GetObject("db");
			if (Sdb != null && Sdb.ToString() != "") {
                REXRebarShapeDescription ret = new();
				RebarShape rebarShape = (RebarShape)GetElement4ParamIdentity(el);
				if (source.GetString("db", out string sdb)) { ret.DBName	= sdb; }
				if (source.GetString("Code", out string Code)) { ret.Code = Code; }
				REXDBParams Params = source;
				if (el is Rebar rbar) { Params = GetParams(rbar); }
				// Each stored row names a dimension property in its column and carries that
				// dimension's value.
				foreach (DTableDataObject dt in Params.ParamsCollection.DataList) {
					ret.Dimensions.SetValue(dt.column, dt.data);
				}
				GetSizeParametersFromRebarShape(ret, rebarShape);
				return ret;
			}
		}
		return null;
	}

	protected override REXDescription GetUnCertifiedDescription(Element el) { return new REXRebarShapeDescription(); }

	/// <summary>
	/// Converts every dimension between interface and base units using the "UC_StructureDim" unit.
	/// With create_new a copy of DBdesc is converted and returned, so the input is left unchanged.
	/// Otherwise DBdesc is converted directly. A description of another type yields null.
	/// </summary>
	public override REXDescription Recalculate(REXDescription DBdesc, bool fromInterface, ECategoryType category, bool create_new) {
		REXRebarShapeDescription sourceDesc = DBdesc as REXRebarShapeDescription, desc;
		if (create_new) desc = new REXRebarShapeDescription(sourceDesc);
		else desc = DBdesc as REXRebarShapeDescription;
		if (desc != null) {
			if (fromInterface) {
				// Enumerating Dimensions yields PropertyInfo objects, so each value is read back
				// by the property's name.
				foreach (object o in desc.Dimensions) {
					PropertyInfo pi = o as PropertyInfo;
					// Values are read from sourceDesc while being written to desc. With create_new
					// false these are the same object, so each value is converted in place.
					double val = (double)sourceDesc.Dimensions.GetValue(pi.Name);
					val = _Settings.GetBaseFromInterface(val, 1, "UC_StructureDim");
					pi.SetValue(desc.Dimensions, val, new Object[0]);
				}
			} else {
				foreach (object o in desc.Dimensions) {
					PropertyInfo pi = o as PropertyInfo;
					double val = (double)sourceDesc.Dimensions.GetValue(pi.Name);
					val = _Settings.GetInterfaceFromBase(val, 1, "UC_StructureDim");
					pi.SetValue(desc.Dimensions, val, new Object[0]);
				}
			}
		}
		return desc;
	}
	public override bool ValidateElement(Element el) {
        if (el is RebarShape) return true;
        if (el is Rebar) return true;
        return false;
    }

    /// <summary>
    /// Searches only the certified level. A name match is required unless the requested type name
    /// is empty. DB name, code and stirrup flag must always match. Hooks are compared only when
    /// RebarShapeDefinesHooks is set, and the orientation on an end with no hook is ignored. For
    /// example, with HookEnd none, a listed shape oriented right still matches a request oriented
    /// left.
    /// </summary>
    protected override Element FindElementInProject(REXFamilyType obj) {
		REXRebarShapeDescription desc = obj.Description as REXRebarShapeDescription;
		if (desc != null) {
			CompositeLevel clValid = GetCompositeLevel(true);
			if (clValid != null) {
				foreach (CompositeLevel cl in clValid) {
					RVTFamilyCompositeLevel<RebarShape> cle = cl as RVTFamilyCompositeLevel<RebarShape>;
					if (cle != null) {
						REXRebarShapeDescription src = cle.FamilyRvtREX.FamilyREX.Description as REXRebarShapeDescription;
                        if (obj.TypeName == "" || cle.FamilyRvtREX.FamilyREX.ClearedName == obj.ClearedName) {
							if (desc.DBName == src.DBName && desc.Code == src.Code && desc.Stirrup == src.Stirrup) {
								if (!RebarShapeDefinesHooks || (RebarShapeDefinesHooks &&
								  desc.HookStart == src.HookStart && desc.HookEnd == src.HookEnd &&
								  (desc.HookOrientEnd == src.HookOrientEnd || desc.HookEnd == EHookAngles.none) &&
								  (desc.HookOrientStart == src.HookOrientStart || desc.HookStart == EHookAngles.none))) {
									return cle.FamilyRvtREX.RvtElement;
                                }
							}
						}
					}
				}
			}
		}
		return null;
	}

	protected override Element CreateElementInProject(REXFamilyType obj, Element pattern) {
        REXFamilyType_RebarShape rs = obj as REXFamilyType_RebarShape;
        if (rs == null) return null;
        return CreateElementTemplateBased(rs);
    }

    /// <summary>
    /// Checks the Revit names of all shape nodes, two levels deep in Rebars, certified or not.
    /// </summary>
    protected override bool IfNameExist(string Name) {
		foreach (CompositeLevel cl in Rebars) {
			foreach (CompositeLevel entry in cl) {
				RVTFamilyCompositeLevel<RebarShape> listed = entry as RVTFamilyCompositeLevel<RebarShape>;
                if (listed != null && listed.FamilyRvtREX.RvtElement.Name == Name) return true;
            }
		}
		return false;
	}

	protected override List<string> GetParameters4Binding(bool element) {
		return ["REX.Content.Identity.RebarShapes"];
	}

	protected override List<BuiltInCategory> GetCategories4Binding(bool element) {
		return [BuiltInCategory.OST_ProjectInformation];
	}
	protected override REXFamilyRvtFamily<Element> GetFTfromCL(CompositeLevel cl) {
		RVTFamilyCompositeLevel<RebarShape> rvtFT = (RVTFamilyCompositeLevel<RebarShape>)cl;
		return new REXFamilyRvtFamily<Element>(rvtFT.FamilyRvtREX.RvtElement, rvtFT.FamilyRvtREX.FamilyREX);
	}
	protected override string GetProjectParamName() { return "REX.Content.Identity.RebarShapes"; }

    /// <summary>
    /// Returns true when start and end hook data must be swapped between the REX description and
    /// Revit. changeOrientation is set when orientations are also swapped and inverted. For
    /// example, ("barlib7_iso","12") gives true and true, ("barlib7_aci","T5") gives true and
    /// false, and an unlisted database gives false and false.
    /// </summary>
    public static bool HookExChangeNeeded(string DBName, string Code, out bool changeOrientation) {
        changeOrientation = false;
        switch (DBName) {
            case "barlib7_nf":
            case "barlib7_ns":
            case "barlib7_iso":
            case "barlib7_bs":
                switch (Code) {
                    case "00":
                    case "11":
                    case "21":
                    case "31":
                    case "41":
                    case "12":
                    case "13":
                    case "15":
                    case "25":
                    case "26":
                    case "99-4":
                    case "Round":
                        changeOrientation = true;
                        return true;
                    // Only barlib7_bs has a second code list, so ("barlib7_nf","14") falls through
                    // to false.
                    default: if (DBName == "barlib7_bs") {
                            switch (Code) {
                                case "14":
                                case "34":
                                case "64":
                                case "22":
                                case "23":
                                case "63":
                                case "27":
                                case "28":
                                    changeOrientation = true;
                                    return true;
                            }
                        } break;
                } break;
            case "barlib7_aci":
                switch (Code) {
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
                        changeOrientation = true;
                        return true;
                    case "T5":
                    case "T9":
                        return true;
                } break;
            case "barlib7_sabs":
                switch (Code)
                {
                    case "20":
                    case "60":
                    case "32":
                    case "42":
                    case "52":
                    case "72":
                    case "33":
                    case "34":
                    case "35":
                    case "45":
                    case "55":
                    case "85":
                    case "36":
                    case "38":
                    case "39":
                    case "49":
                    case "41":
                        changeOrientation = true;
                        return true;
                } break;
        }
        return false;
    }

    /// <summary>
    /// Fills the stirrup flag and hook data from the shape's termination data. With
    /// changeOrientation, the start orientation comes from Revit's end and is inverted: Right at
    /// the end gives left at the start. Without it, the start is left only for Revit Left and no
    /// angle exchange. So for the exchange-only codes such as aci T5 the start is always right.
    /// </summary>
    private void GetSizeParametersFromRebarShape(REXRebarShapeDescription desc, RebarShape rebarShape) {
		bool ExchangeHookDimensions = HookExChangeNeeded(desc.DBName,desc.Code,out bool changeOrientation);
		desc.Stirrup = (rebarShape.RebarStyle == RebarStyle.StirrupTie);
		RebarShapeTerminationsData terminationData = rebarShape.GetTerminationsData();
		if (changeOrientation) {
			desc.HookOrientStart = terminationData.TerminationOrientationAtEnd == RebarTerminationOrientation.Right ? EHookOrient.left : EHookOrient.right;
			desc.HookOrientEnd   = terminationData.TerminationOrientationAtStart == RebarTerminationOrientation.Right ? EHookOrient.left : EHookOrient.right;
		} else {
			desc.HookOrientStart = (terminationData.TerminationOrientationAtStart == RebarTerminationOrientation.Left && (!ExchangeHookDimensions)) ? EHookOrient.left : EHookOrient.right;
			desc.HookOrientEnd   = terminationData.TerminationOrientationAtEnd == RebarTerminationOrientation.Left ? EHookOrient.left : EHookOrient.right;
		}
		// With the exchange, Revit's end hook angle becomes the description's start angle and vice
		// versa.
		if (ExchangeHookDimensions) {
			desc.HookStart = GetHookAngle(terminationData.HookAngleAtEnd);
			desc.HookEnd = GetHookAngle(terminationData.HookAngleAtStart);
		} else {
			desc.HookStart = GetHookAngle(terminationData.HookAngleAtStart);
			desc.HookEnd = GetHookAngle(terminationData.HookAngleAtEnd);
        }
    }
	/// <summary>
	/// Inverse of GetSizeParametersFromRebarShape. A HookOrientStart of right becomes Left at
	/// Revit's end, and left becomes Right. The template supplies the definition, multiplanar
	/// definition and higher end. Style follows Stirrup, and stirrup attachment is always the
	/// interior face.
	/// </summary>
	private RebarShape CreateRebarShape(REXRebarShapeDescription desc, RebarShape shapeTemplate, Document doc) {
        bool ExchangeHookDimensions = HookExChangeNeeded(desc.DBName, desc.Code, out bool changeOrientation);
        RebarStyle style = desc.Stirrup ? RebarStyle.StirrupTie : RebarStyle.Standard;
		RebarTerminationOrientation orienStart, orienEnd;
		if (changeOrientation) {
			orienEnd    = desc.HookOrientStart == EHookOrient.right ? RebarTerminationOrientation.Left : RebarTerminationOrientation.Right;
			orienStart  = desc.HookOrientEnd   == EHookOrient.right ? RebarTerminationOrientation.Left : RebarTerminationOrientation.Right; 
		} else {
			orienStart	= desc.HookOrientStart == EHookOrient.left ? RebarTerminationOrientation.Left : RebarTerminationOrientation.Right;
			orienEnd	= desc.HookOrientEnd   == EHookOrient.left ? RebarTerminationOrientation.Left : RebarTerminationOrientation.Right;
		}
		int hookStart, hookEnd;
		if (ExchangeHookDimensions) {
			hookStart = GetHookAngle(desc.HookEnd);
			hookEnd = GetHookAngle(desc.HookStart);
		} else {
			hookEnd = GetHookAngle(desc.HookEnd);
			hookStart = GetHookAngle(desc.HookStart);
        }
		RebarShapeDefinition def = shapeTemplate.GetRebarShapeDefinition();
        RebarShapeMultiplanarDefinition multiplanarDef = shapeTemplate.GetMultiplanarDefinition();
        StirrupTieAttachmentType sta = StirrupTieAttachmentType.InteriorFace;
        int HigherEnd = shapeTemplate.HigherEnd;
        // The template's termination data is reused, so any termination settings not overwritten
        // below carry over into the new shape.
        RebarShapeTerminationsData RS = shapeTemplate.GetTerminationsData();
        RS.TerminationOrientationAtStart = orienStart;
        RS.TerminationOrientationAtEnd = orienEnd;
        RS.HookAngleAtStart = hookStart;
        RS.HookAngleAtEnd = hookEnd;
        return RebarShape.Create(doc, def, multiplanarDef, style, sta, HigherEnd, RS);
	}

	/// <summary>
	/// Any angle other than 0, 90, 135 or 180 maps to angleUser. For example, 150 becomes
	/// angleUser.
	/// </summary>
	private EHookAngles GetHookAngle(int ang) {
		switch (ang) {
			case 90: return EHookAngles.angle90;
			case 135: return EHookAngles.angle135;
			case 180: return EHookAngles.angle180;
			case 0: return EHookAngles.none;
			default: return EHookAngles.angleUser;
		}
	}

	/// <summary>
	/// Both none and angleUser map to 0, so a user angle read from Revit is written back as no
	/// hook.
	/// </summary>
	private int GetHookAngle(EHookAngles ang) {
		switch (ang) {
			case EHookAngles.angle90: return 90;
			case EHookAngles.angle135: return 135;
			case EHookAngles.angle180: return 180;
			default: return 0;
		}
	}

	/// <summary>
	/// No hook type is requested for none or a user angle. Otherwise a hook request with multiplier
	/// 1 is resolved or created by HookFactory, and null is returned if the result is not a
	/// RebarHookType.
	/// </summary>
	private RebarHookType GetHook(EHookAngles angle, bool stirrup, bool seismic) {
		switch (angle) {
			case EHookAngles.none:
			case EHookAngles.angleUser: return null;
        }
		REXFamilyType_RebarHook frebarhook = new();
		frebarhook.Parameters.Angle = angle;
		frebarhook.Parameters.Multiplier = 1;
		frebarhook.Parameters.Seismic = seismic;
		frebarhook.Parameters.Stirrup = stirrup;
		Element el = HookFactory.GetElement(frebarhook, ECategoryType.REBAR_HOOK, true, true);
		return el as RebarHookType;
	}
		
    /// <summary>
    /// Returns the first certified shape with the same DB name and code, ignoring stirrup and
    /// hooks. Any variant serves as a template because CreateRebarShape replaces the style and
    /// terminations.
    /// </summary>
    private RebarShape FindTemplateInProject(REXFamilyType_RebarShape rs) {
		REXRebarShapeDescription desc = rs.Parameters;
		if (desc != null) {
			CompositeLevel clValid = GetCompositeLevel(true);
			if (clValid != null) {
				foreach (CompositeLevel cl in clValid) {
					RVTFamilyCompositeLevel<RebarShape> cle = cl as RVTFamilyCompositeLevel<RebarShape>;
					if (cle != null) {
						REXRebarShapeDescription src = cle.FamilyRvtREX.FamilyREX.Description as REXRebarShapeDescription;
						if (desc.DBName == src.DBName && desc.Code == src.Code) {
							return cle.FamilyRvtREX.RvtElement;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The target name is computed before any loading. The loaded family's shape is found by that
	/// name, and the final shape is renamed to it.
	/// </summary>
	private RebarShape CreateElementTemplateBased(REXFamilyType_RebarShape rs) {
        RebarShape template = FindTemplateInProject(rs);
        RebarShape newRebarShape = null;
        string famName = SetFamilyName(rs);
		RebarHookType hookStart = rs.Parameters.hookStartObject as RebarHookType;
		if (hookStart == null) { hookStart = GetHook(rs.Parameters.HookStart, rs.Parameters.Stirrup, false); }
		RebarHookType hookEnd = rs.Parameters.hookEndObject as RebarHookType;
		if (hookEnd == null) { hookEnd = GetHook(rs.Parameters.HookEnd, rs.Parameters.Stirrup, false); }
		// With no listed template, one is loaded from the configured family file. It is deleted
		// once the new shape exists, so only the configured shape stays in the project.
		bool deleteAfterCreation = template == null;
		if (deleteAfterCreation) {
			if (_Settings.GetPath2RebarShapeRVTFamily(rs.Parameters.Code, rs.Parameters.DBName, out string path)) {
				Family fam = null;
				// An empty name ends creation before any file is copied.
				if (famName == "") return null;
				// The copy is named after the target shape and overwrites any earlier copy in the
				// temporary directory.
				string tempPath = _Settings.getTempDir() + "\\" + famName + ".rfa";
				File.Copy(path, tempPath, true); 
				GeneralFunctions.ChangeFileReadOnlyAttribute(tempPath, true);
				path = tempPath;
				if (_Settings.RevitDocument.LoadFamily(path, out fam)) {
					FilteredElementIterator fit = new FilteredElementCollector(_Settings.RevitDocument).OfClass(typeof(RebarShape)).GetElementIterator();
					fit.Reset();
					while (fit.MoveNext()) {
						// Picks the first shape in the document whose name equals the target name,
						// expected to be the shape just loaded from the renamed copy.
						if (fit.Current is RebarShape rsf && rsf.Name == famName) {
							newRebarShape = rsf; break;
						}
					}
				}
			}
		} else {
			newRebarShape = template;
		}
		if (newRebarShape != null) {
			RebarShape final = CreateRebarShape(rs.Parameters, newRebarShape, _Settings.RevitDocument);
			// Deletion happens before final is checked, so a loaded template is removed even when
			// creation returned null.
			if (deleteAfterCreation) _Settings.RevitDocument.Delete(newRebarShape.Id);
			if (final != null) {
				final.Name = famName;
				// Dimension values are read back from the created shape into the description
				// before identity data is written from it.
				UpdateRebarShapeDimensions(rs.Parameters.Dimensions, final);
				REXDBParams Params = rs.Parameters.GetDBParams(true,false);
				SetIdentityDataToEntity(final, rs, Params,true);
				return final;
			}
		}
		return null;
	}

	/// <summary>
	/// For each dimension property, the first shape parameter with the same name is read and
	/// converted from interface to base units. Properties with no matching parameter keep their
	/// value.
	/// </summary>
	private void UpdateRebarShapeDimensions(REXRebarShapeDimensions rsd, RebarShape rs) {
		foreach (object o in rsd) {
			PropertyInfo pi = o as PropertyInfo;
			if (pi != null) {
				Parameter par = null;
				IList<Parameter> pars = rs.GetParameters(pi.Name);
				if (pars.Count > 0) par = pars[0];
				if (par != null) {
					double val = par.AsDouble();
					val = _Settings.GetBaseFromInterface(val, 1, "UC_StructureDim");
					pi.SetValue(rsd, val, new object[0]);
				}
			}
		}
	}

	/// <summary>
	/// Builds a name only when the family name is empty, then passes any name through VerifyName.
	/// The suffix after the last underscore of the DB name is the DB code; with no underscore after
	/// the first character it stays empty. Example: "barlib7_iso", code "21", standard style, start
	/// 90 left and no end hook, with RebarShapeDefinesHooks set, gives "&lt;STANDARD&gt; - 90xL - 0
	/// - 21". For aci and sabs, hook parts are always left out.
	/// </summary>
	protected string SetFamilyName(REXFamilyType_RebarShape fam) {
        string family_name = fam.FamilyName;
        if (fam.FamilyName == "") {
            int ind = fam.Parameters.DBName.LastIndexOf("_");
            string DBCode = "";
            if (ind > 0) DBCode = fam.Parameters.DBName.Substring(ind+1) + "-";
			string styleName = fam.Parameters.Stirrup ? _Settings.GetGeneralResource("STIRRUP") : _Settings.GetGeneralResource("STANDARD");
			string hookOrient = fam.Parameters.HookOrientStart == EHookOrient.left ? "L" : "R";
			string hookStart = Convert.ToString(GetHookAngle(fam.Parameters.HookStart));
			// An end with no hook keeps the bare "0" with no orientation letter.
			if (fam.Parameters.HookStart != EHookAngles.none) hookStart = hookStart + "x" + hookOrient;
			hookOrient = fam.Parameters.HookOrientEnd == EHookOrient.left ? "L" : "R";
			string hookEnd = Convert.ToString(GetHookAngle(fam.Parameters.HookEnd));
			if (fam.Parameters.HookEnd != EHookAngles.none) hookEnd = hookEnd + "x" + hookOrient;
			family_name = (RebarShapeDefinesHooks && DBCode != "aci-" && DBCode != "sabs-") ? 
                $"{styleName} - {hookStart} - {hookEnd} - {fam.Parameters.Code}" :
                $"{styleName} - {fam.Parameters.Code}";
        }
        family_name = VerifyName(family_name);
        return family_name;
    }
}
