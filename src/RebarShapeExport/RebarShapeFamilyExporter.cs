/*
 * Moves Revit rebar shapes into REX family collections and builds Revit rebar shapes back from REX
 * rebar-shape descriptions. On export, ExportElement finds or builds a description through the
 * base class, wraps the shape in a composite level and adds it to the element-level family
 * collection. ReadDescription rebuilds a description from a stored record and then reads style and
 * hooks from the Revit shape. On creation, CreateElement goes to CreateNewRebarShape, which either
 * duplicates a shape already in the certified collection with the same DB name and code, or copies
 * and loads a standard shape file. It then writes style and hooks onto the result.
 * ApplyDescToRebarShape and ApplyRebarShapeToDesc share one hook index and orientation mapping
 * chosen by IsValidBarCode, so a description written to a shape reads back the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using REX.Common;
using REX.Common.ADO;

using REX.ContentGenerator.Families;
using REX.ContentGenerator.Converters;

namespace RebarShapeExport
{
    /// <summary>
    /// Exporter fixed to the REBAR_SHAPE category that also accepts Rebar elements by working
    /// through their assigned shape.
    /// </summary>
    class RebarShapeFamilyExporter : FamilyExporterBase
    {
        /// <summary>
        /// Source of Revit hook types for GetRevitHookType; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        IElementFactory factory = null;
        public RebarShapeFamilyExporter(ExporterSettings Settings, IElementFactory FactoryHook)
            : base(Settings)
        {
            factory = FactoryHook;
        }
        /// <summary>
        /// Chains with null settings and a null factory, so on this path GetRevitHookType never
        /// creates a hook type.
        /// </summary>
        public RebarShapeFamilyExporter()
            : this(null, null)
        {
        }

        public override Type[] GetSupportedTypes()
        {
            return new Type[] { typeof(RebarShape) };
        }
        /// <summary>
        /// Ignores both arguments and returns the rebar-shape names offered by the composite-level
        /// groups.
        /// </summary>
        public override List<string> GetFamilyList(REXFamilyType type, bool building)
        {
            return this.GetOfferedFamilyNamesB<RebarShape>(FGroupsCompositeLevel);
        }
        /// <summary>
        /// Returns a RebarShape unchanged, the assigned shape of a Rebar, and null for any other
        /// element; ReadDescription casts this result directly to RebarShape.
        /// </summary>
        public override Autodesk.Revit.DB.Element GetRebarShape(Autodesk.Revit.DB.Element elem)
        {
            RebarShape rsh = elem as RebarShape;
            if (rsh != null) return rsh;

            Rebar rbr = elem as Rebar;
            if (rbr != null)
                return rbr.RebarShape;

            return null;
        }
        /// <summary>
        /// Accepts only RebarShape elements, so a Rebar yields false here even though
        /// IsSupportedElement accepts it. The result of the second overload is not passed on; true
        /// is returned once the shape has been handed over.
        /// </summary>
        public override bool ExportElement(Autodesk.Revit.DB.Element rvtElement)
        {
            RebarShape rsh = rvtElement as RebarShape;
            if (rsh == null) return false;

            REXFamilyType rt = GetRVTDescription(rvtElement, ECategoryType.REBAR_SHAPE);

            ExportElement(rvtElement, rt);

            return true;
        }
        /// <summary>
        /// The certified flag of the type chooses which element-level collection receives the
        /// shape; a null type counts as not certified. A level is added only when the type is a
        /// REXFamilyType_RebarShape, yet true is returned for any RebarShape even when nothing was
        /// added.
        /// </summary>
        public override bool ExportElement(Element rvtElement, REXFamilyType type)
        {
            RebarShape rsh = rvtElement as RebarShape;
            if (rsh == null) return false;

            bool cert = (type != null && type.Certified);
            FamilyCollection fcl = GetRVTFamiliesElementLevel(cert);

            REXFamilyRvtFamily<RebarShape> rfSpace = new REXFamilyRvtFamily<RebarShape>(rsh, type);
            REXFamilyType_RebarShape family = type as REXFamilyType_RebarShape;
            if (family != null)
            {
                // The level is keyed by the literal "RebarElement" and the shape's Revit name, and
                // holds the shape together with its REX type.
                RVTFamilyCompositeLevel<RebarShape> dbIntfLevel = new RVTFamilyCompositeLevel<RebarShape>(fcl, "RebarElement", rsh.Name, rfSpace);
                fcl.Add(dbIntfLevel);

                SetDWGDescription(rvtElement, rvtElement, family);
            }
            return true;
        }

        protected override String GetFamilyName(Autodesk.Revit.DB.Element rvtElement)
        {
            return "";
        }
        protected override REXFamilyType CreateFamilyType()
        {
            return new REXFamilyType_RebarShape();
        }
        protected override REXDescription CreateDescription()
        {
            return new REXRebarShapeDescription();
        }
        protected override ECategoryType GetCategoryType()
        {
            return ECategoryType.REBAR_SHAPE;
        }
        protected override EMaterial GetMaterial(Autodesk.Revit.DB.Element rvtElement)
        {
            return EMaterial.UNKNOWN;
        }
        /// <summary>
        /// Returns a description only when the record has a "signature" entry and a non-empty "db"
        /// entry; otherwise it returns null. Dimensions come from the record itself, or from the
        /// element's parameters when the element is a Rebar. Hook and style data always come from
        /// the Revit shape.
        /// </summary>
        protected override REXDescription ReadDescription(DbParameters class_record_data, Autodesk.Revit.DB.Element rvtElement)
        {
            object sig = class_record_data.GetValueBy("signature");
            if (sig != null)
            {
                object db = class_record_data.GetValueBy("db");
                if (db != null && db.ToString() != "")
                {
                    // For a Rebar this is its assigned shape, which supplies hooks and style
                    // below.
                    RebarShape rsh = (RebarShape)GetRebarShape(rvtElement);
                    REXRebarShapeDescription desc = new REXRebarShapeDescription();

                    string dbName;
                    if (class_record_data.TryGetValue("db", out dbName))
                        desc.DBName = dbName;
                    string code;
                    if (class_record_data.TryGetValue("Code", out code))
                        desc.Code = code;

                    // Defaults to the class record, so a RebarShape element gets its dimensions
                    // from the stored data rather than from Revit.
                    DbParameters dimParams = class_record_data;
                    Rebar rbr = rvtElement as Rebar;
                    if (rbr != null)
                        dimParams = GetRebarParameters(rbr);

                    // Each data-table column name is used as a dimension name, and its data
                    // becomes the value set on the description.
                    foreach (DTableDataObject dataObject in dimParams.GetDataTable().DataList)
                        desc.Dimensions.SetValue(dataObject.column, dataObject.data);

                    // Must run after DBName and Code are set, because IsValidBarCode on those two
                    // fields picks the hook index mapping used for reading.
                    ApplyRebarShapeToDesc(desc, rsh);
                    return desc;
                }
            }
            return null;
        }
        protected override REXDescription CreateDescriptionFor(Autodesk.Revit.DB.Element rvtElement)
        {
            return new REXRebarShapeDescription();
        }
        /// <summary>
        /// With duplicate set, a new description is built from the input and the input is left
        /// unchanged; otherwise the input object itself is converted and returned. Each entry of
        /// Dimensions is treated as a PropertyInfo whose value is read from the source and
        /// converted with the "UC_StructureDim" unit key. It is converted toward REX units when
        /// fromRvt is true and back otherwise. A description that is not a REXRebarShapeDescription
        /// gives null.
        /// </summary>
        public override REXDescription ConvertDescription(REXDescription desc, bool fromRvt, ECategoryType cat, bool duplicate)
        {
            REXRebarShapeDescription TDesc = null;
            REXRebarShapeDescription dProp = desc as REXRebarShapeDescription;
            if (duplicate)
                TDesc = new REXRebarShapeDescription(dProp);
            else
                TDesc = desc as REXRebarShapeDescription;
            
            if (TDesc != null)
            {
                if(fromRvt)
                {
                    foreach (Object fi in TDesc.Dimensions)
                    {
                        PropertyInfo pN = fi as PropertyInfo;
                        // Reading from dProp, the source, means a duplicate never sees values
                        // already converted in its own copy; without duplicate the two are the
                        // same object and each value is converted once in place.
                        double dimens = (double)dProp.Dimensions.GetValue(pN.Name);
                        dimens = ExportUtils.ConvertToRex(dimens, 1.0, "UC_StructureDim");
                        pN.SetValue(TDesc.Dimensions, dimens, null);
                    }
                }
                else
                {
                    foreach (Object fi in TDesc.Dimensions)
                    {
                        PropertyInfo pN = fi as PropertyInfo;
                        double dimens = (double)dProp.Dimensions.GetValue(pN.Name);
                        dimens = ExportUtils.ConvertFromRex(dimens, 1.0, "UC_StructureDim");
                        pN.SetValue(TDesc.Dimensions, dimens, null);
                    }
                }
            }
            return TDesc;
        }
        /// <summary>
        /// Both shapes and bars count as supported; bars are handled through their RebarShape
        /// elsewhere.
        /// </summary>
        public override bool IsSupportedElement(Autodesk.Revit.DB.Element rvtElement)
        {
            RebarShape rsh = rvtElement as RebarShape;
            if (rsh != null)
                return true;

            Rebar rbr = rvtElement as Rebar;
            if (rbr != null)
                return true;

            return false;
        }
        /// <summary>
        /// Searches the certified element-level collection and returns the Revit element of the
        /// first level that matches. A match needs an equal type name, or an empty requested name,
        /// plus equal DB name, code, stirrup flag and both hook angles. Hook orientation is
        /// compared only at ends that have a hook. Returns null when nothing matches or the type
        /// has no rebar-shape description.
        /// </summary>
        protected override Autodesk.Revit.DB.Element FindExistingElement(REXFamilyType rt)
        {
            REXRebarShapeDescription rsDesc = rt.Description as REXRebarShapeDescription;
            if (rsDesc != null)
            {
                FamilyCollection fcLevel = GetRVTFamiliesElementLevel(true);
                if (fcLevel != null)
                {
                    foreach (FamilyCollection level in fcLevel)
                    {
                        RVTFamilyCompositeLevel<RebarShape> dbIntfLevel = level as RVTFamilyCompositeLevel<RebarShape>;
                        if (dbIntfLevel != null)
                        {
                            REXRebarShapeDescription repoDesc = dbIntfLevel.FamilyRvtREX.FamilyREX.Description as REXRebarShapeDescription;
                            // An empty requested type name acts as a wildcard and skips the
                            // type-name check.
                            if ((rt.TypeName == "" || dbIntfLevel.FamilyRvtREX.FamilyREX.GetTypeName() == rt.GetTypeName()))
                            {
                                if (rsDesc.DBName == repoDesc.DBName && rsDesc.Code == repoDesc.Code &&
                                    rsDesc.Stirrup == repoDesc.Stirrup &&
                                    rsDesc.HookStart == repoDesc.HookStart && rsDesc.HookEnd == repoDesc.HookEnd)
                                {
                                    // Orientation of an end whose requested hook is none is
                                    // ignored. For example, HookEnd none with differing
                                    // HookOrientEnd still matches when the start side agrees.
                                    if((rsDesc.HookOrientEnd == repoDesc.HookOrientEnd) || (rsDesc.HookEnd == EHookAngles.none))
                                        if ((rsDesc.HookOrientStart == repoDesc.HookOrientStart) || (rsDesc.HookStart == EHookAngles.none))
                                        {
                                            return dbIntfLevel.FamilyRvtREX.RvtElement;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Only rebar-shape family types can be created; any other type yields null.
        /// </summary>
        protected override Autodesk.Revit.DB.Element CreateElement(REXFamilyType ft, Autodesk.Revit.DB.Element CatElem)
        {
            REXFamilyType_RebarShape rf = ft as REXFamilyType_RebarShape;
            if (rf == null)
                return null;

            return CreateNewRebarShape(rf);

        }
        /// <summary>
        /// Checks every level of every group in FGroupsCompositeLevel for a Revit element whose
        /// name equals the given name exactly, using case-sensitive string equality.
        /// </summary>
        protected override bool ContainsFamilyName(string family_name)
        {
            foreach (FamilyCollection fclGroup in FGroupsCompositeLevel)
                foreach (FamilyCollection fcLevel in fclGroup)
                {
                    RVTFamilyCompositeLevel<RebarShape> level = fcLevel as RVTFamilyCompositeLevel<RebarShape>;
                    if (level != null && level.FamilyRvtREX.RvtElement.Name == family_name)
                        return true;
                }
            return false;
        }
        /// <summary>
        /// The masterdata flag has no effect; the single identity matches the one returned by
        /// GetIdentity.
        /// </summary>
        protected override List<string> GetIdentityList(bool masterdata)
        {
            List<string> lfgNames = new List<string>();
            lfgNames.Add(@"REX.Content.Identity.RebarShapes");
            return lfgNames;
        }
        /// <summary>
        /// Limits the category list to OST_RebarShape whatever masterdata is.
        /// </summary>
        protected override List<BuiltInCategory> GetBuiltInCategories(bool masterdata)
        {
            List<BuiltInCategory> lstCat = new List<BuiltInCategory>();
            lstCat.Add(BuiltInCategory.OST_RebarShape);
            return lstCat;
        }
        /// <summary>
        /// Expects a rebar-shape composite level and re-wraps its element and REX type with the
        /// general Element type parameter.
        /// </summary>
        protected override REXFamilyRvtFamily<Autodesk.Revit.DB.Element> ToRvtFamily(FamilyCollection retLevel)
        {
            RVTFamilyCompositeLevel<RebarShape> rvtLevel = retLevel as RVTFamilyCompositeLevel<RebarShape>;
            return new REXFamilyRvtFamily<Autodesk.Revit.DB.Element>(rvtLevel.FamilyRvtREX.RvtElement, rvtLevel.FamilyRvtREX.FamilyREX);
        }
        protected override String GetIdentity()
        {
            return @"REX.Content.Identity.RebarShapes";
        }

        /// <summary>
        /// Returns true only for the exact DB name and code pairs listed, compared
        /// case-sensitively. An unknown DB name, or a null one, falls through to false. The
        /// "barlib7_bs" list contains the shared list plus extra codes, so ("barlib7_bs", "63") is
        /// true while ("barlib7_nf", "63") is false. The result decides which hook mapping the
        /// apply and read methods use.
        /// </summary>
        public static bool IsValidBarCode(string db, string code)
        {
            switch (db)
            {
                case "barlib7_nf":
                    switch (code)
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
                    break;
                case "barlib7_ns":
                    switch (code)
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
                    break;
                case "barlib7_iso":
                    switch (code)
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
                    break;
                case "barlib7_bs":
                    switch (code)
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
                    break;
                case "barlib7_aci":
                    switch (code)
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
                        case "S11":
                        case "T1":
                        case "T2":
                        case "T6":
                        case "T7":
                        case "T8":
                            return true;
                    }
                    break;
                case "barlib7_sabs":
                    switch (code)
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
        /// <summary>
        /// Sets style from the stirrup flag, then hook orientations and angles. For codes accepted
        /// by IsValidBarCode, the start hook goes to Revit index 1 and the end hook to index 0, and
        /// a right orientation becomes Left. For other codes, start is index 0 and left stays Left.
        /// ApplyRebarShapeToDesc reverses exactly this mapping.
        /// </summary>
        void ApplyDescToRebarShape(REXRebarShapeDescription desc, RebarShape rbrShape)
        {
            bool predShape = IsValidBarCode(desc.DBName, desc.Code);

            rbrShape.RebarStyle = (desc.Stirrup ? RebarStyle.StirrupTie : RebarStyle.Standard);

            RebarHookOrientation hookStartOrient;
            RebarHookOrientation hookEndOrient;
            // Default indices for shapes whose code is not in the IsValidBarCode list; the
            // listed-code branch swaps them.
            int inStart = 0;
            int inEnd = 1;
            if (predShape)
            {
                // Example for a listed code: HookOrientStart right gives Left at index 1, and any
                // other start value gives Right.
                hookStartOrient = (desc.HookOrientStart == EHookOrient.right ? RebarHookOrientation.Left : RebarHookOrientation.Right);
                hookEndOrient = (desc.HookOrientEnd == EHookOrient.right ? RebarHookOrientation.Left : RebarHookOrientation.Right);
                inStart = 1;
                inEnd = 0;
            }
            else
            {
                hookStartOrient = (desc.HookOrientStart == EHookOrient.left ? RebarHookOrientation.Left : RebarHookOrientation.Right);
                hookEndOrient = (desc.HookOrientEnd == EHookOrient.left ? RebarHookOrientation.Left : RebarHookOrientation.Right);
            }

            rbrShape.set_HookOrientation(inStart, hookStartOrient);
            rbrShape.set_HookOrientation(inEnd, hookEndOrient);

            // presetAngleToInt turns both none and angleUser into 0 degrees.
            rbrShape.set_HookAngle(inStart, presetAngleToInt(desc.HookStart));
            rbrShape.set_HookAngle(inEnd, presetAngleToInt(desc.HookEnd));
        }
        /// <summary>
        /// Depends on desc.DBName and desc.Code being filled first, since they choose between the
        /// swapped and the direct index mapping.
        /// </summary>
        void ApplyRebarShapeToDesc(REXRebarShapeDescription desc, RebarShape rsh)
        {
            bool predShape = IsValidBarCode(desc.DBName, desc.Code);

            desc.Stirrup = (rsh.RebarStyle == RebarStyle.StirrupTie);
            if (predShape)
            {
                // Inverse of the listed-code branch in ApplyDescToRebarShape: index 1 feeds the
                // start, and Right reads back as left.
                desc.HookOrientStart = ((rsh.get_HookOrientation(1) == RebarHookOrientation.Right) ? EHookOrient.left : EHookOrient.right);
                desc.HookOrientEnd = ((rsh.get_HookOrientation(0) == RebarHookOrientation.Right) ? EHookOrient.left : EHookOrient.right);

                int angle_deg = rsh.get_HookAngle(1);
                desc.HookStart = intToPresetAngle(angle_deg);

                angle_deg = rsh.get_HookAngle(0);
                desc.HookEnd = intToPresetAngle(angle_deg);
            }
            else
            {
                desc.HookOrientStart = ((rsh.get_HookOrientation(0) == RebarHookOrientation.Left) && (!predShape) ? EHookOrient.left : EHookOrient.right);
                desc.HookOrientEnd = ((rsh.get_HookOrientation(1) == RebarHookOrientation.Left) ? EHookOrient.left : EHookOrient.right);

                int angle_deg = rsh.get_HookAngle(0);
                desc.HookStart = intToPresetAngle(angle_deg);

                angle_deg = rsh.get_HookAngle(1);
                desc.HookEnd = intToPresetAngle(angle_deg);
            }
        }
        /// <summary>
        /// Maps exact degree values to presets, with 0 meaning no hook. Any other angle, such as
        /// 45, becomes angleUser, which presetAngleToInt turns into 0 when written back.
        /// </summary>
        EHookAngles intToPresetAngle(int angle)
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
        /// Only the three fixed presets carry a degree value; none, angleUser and any other value
        /// give 0.
        /// </summary>
        int presetAngleToInt(EHookAngles pAngle)
        {
            switch (pAngle)
            {
                case EHookAngles.angle90:
                    return 90;
                case EHookAngles.angle135:
                    return 135;
                case EHookAngles.angle180:
                    return 180;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Builds a hook family type for the angle, stirrup and seismic flags with multiplier 1.0,
        /// and asks the factory for the matching Revit element. No-hook and user angles return null
        /// before any factory call. A factory result that is not a RebarHookType also yields null.
        /// </summary>
        RebarHookType GetRevitHookType(EHookAngles angle, bool isStirrup, bool isSeismic)
        {
            switch (angle)
            {
                case EHookAngles.none:
                case EHookAngles.angleUser:
                    return null;
            }

            REXFamilyType_RebarHook fType = new REXFamilyType_RebarHook();
            fType.Parameters.Angle = angle;
            fType.Parameters.Multiplier = 1.0;
            fType.Parameters.Seismic = isSeismic;
            fType.Parameters.Stirrup = isStirrup;
            // The parameterless constructor passes no factory, and without one no hook type is
            // made.
            if (factory == null)
            {
                return null;
            }
            Autodesk.Revit.DB.Element rElem = factory.CreateRVTElement(fType, ECategoryType.REBAR_HOOK, true);

            return rElem as RebarHookType;
        }
        /// <summary>
        /// Finds a template shape for duplication in the certified element-level collection. Unlike
        /// FindExistingElement, only DB name and code must match, so a shape with different hooks
        /// or style can be returned.
        /// </summary>
        RebarShape GetRvtFamilyRX(REXFamilyType_RebarShape pFamily)
        {
            REXRebarShapeDescription rsDesc = pFamily.Parameters;
            if (rsDesc != null)
            {
                FamilyCollection fcLevel = GetRVTFamiliesElementLevel(true);
                if (fcLevel != null)
                {
                    foreach (FamilyCollection level in fcLevel)
                    {
                        RVTFamilyCompositeLevel<RebarShape> dbIntfLevel = level as RVTFamilyCompositeLevel<RebarShape>;
                        if (dbIntfLevel != null)
                        {
                            REXRebarShapeDescription repoDesc = dbIntfLevel.FamilyRvtREX.FamilyREX.Description as REXRebarShapeDescription;
                            if (rsDesc.DBName == repoDesc.DBName && rsDesc.Code == repoDesc.Code)
                            {
                                return dbIntfLevel.FamilyRvtREX.RvtElement;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The name is built first because both paths need it: duplication uses it directly, and
        /// the file path loads the family under it and then finds the shape by it. Returns null
        /// when neither path yields a shape.
        /// </summary>
        RebarShape CreateNewRebarShape(REXFamilyType_RebarShape pFamily)
        {
            string filePath;
            RebarShape rsh = GetRvtFamilyRX(pFamily);
            RebarShape borrowedShape = null;
            string name = BuildShapeName(pFamily);

            // Hook types are requested only for ends whose description carries no hook type yet.
            if (pFamily.Parameters.HookTypeStart == null)
                GetRevitHookType(pFamily.Parameters.HookStart, pFamily.Parameters.Stirrup, false);
            if (pFamily.Parameters.HookTypeEnd == null)
                GetRevitHookType(pFamily.Parameters.HookEnd, pFamily.Parameters.Stirrup, false);

            if (rsh == null)
            {
                // Without a template shape, a standard family file is looked up by code and DB
                // name; if none exists, the result is null.
                if (ExportUtils.GetStandardShapeInFile(pFamily.Parameters.Code, pFamily.Parameters.DBName, out filePath))
                {
                    Autodesk.Revit.DB.Family rf = null;

                    // An empty name would give a nameless temp file and leave nothing to search
                    // for after loading, so creation stops here.
                    if (name == "")
                    {
                        return null;
                    }

                    string tempPath = ExportUtils.getTempPath();

                    // The source file is copied to a temp file named after the shape, overwriting
                    // any earlier copy and clearing its read-only flag. The loaded shape can then
                    // be found by that name, and the source file itself is never loaded.
                    tempPath = tempPath + "\\" + name + ".rfa";
                    System.IO.File.Copy(filePath, tempPath, true);
                    FileTools.RemoveReadOnlyAttribute(tempPath, true);
                    filePath = tempPath;

                    bool bRes = ExportUtils.RvtDWG.Application.ActiveUIDocument.Document.LoadFamily(filePath, out rf);
                    if (bRes)
                    {
                        // If loading fails or no loaded shape carries the expected name,
                        // borrowedShape stays null and the method returns null.
                        foreach (RebarShape x in ExportUtils.RvtDWG.Application.ActiveUIDocument.Document.RebarShapes)
                        {
                            if (x.Name == name)
                            {
                                borrowedShape = x;
                                break;
                            }
                        }
                    }
                }
            }
            else 
            {
                 // An existing shape with the same DB name and code becomes a template copied
                 // under the new name.
                 borrowedShape = (RebarShape)rsh.Duplicate(name);
            }

            if (borrowedShape != null)
            {
                // Style and hooks are written first, then dimension values are read from the
                // shape, and finally the DB parameters are written to the shape through
                // FillRVTDescription.
                ApplyDescToRebarShape(pFamily.Parameters, borrowedShape);
                ApplyDescParamToRvtElement(pFamily.Parameters.Dimensions, borrowedShape);

                DbParameters dbp = pFamily.Parameters.GetDBParams(true, false);
                FillRVTDescription(borrowedShape, pFamily, dbp, true);

                return borrowedShape;

            }
            return null;
        }
        /// <summary>
        /// Copies data from the Revit shape into the dimensions object, not the other way. Each
        /// dimension property with a same-named parameter on the shape receives that parameter's
        /// value converted toward REX units. Properties without a matching parameter keep their
        /// values.
        /// </summary>
        void ApplyDescParamToRvtElement(REXRebarShapeDimensions fDims, RebarShape rsh)
        {
            foreach (Object fi in fDims)
            {
                PropertyInfo pN = fi as PropertyInfo;
                if (pN != null)
                {
                    Parameter param = rsh.get_Parameter(pN.Name);
                    if (param != null)
                    {
                        double val = param.AsDouble();
                        val = ExportUtils.ConvertToRex(val, 1.0, "UC_StructureDim");
                        pN.SetValue(fDims, val, null);
                    }
                }
            }
        }
        /// <summary>
        /// Uses FamilyName when it is not empty. Otherwise the name is composed from the DB-name
        /// suffix, a style resource string, both hook settings and the code, then passed through
        /// MakeValidName. Example: DB name "lib_x", standard style, a 90° start hook on the left,
        /// no end hook and code "21" give "x-" plus the standard string, then " - 90xL - 0 - 21".
        /// </summary>
        protected string BuildShapeName(REXFamilyType_RebarShape pFamily)
        {
            string name = pFamily.FamilyName;
            if (pFamily.FamilyName == "")
            {
                int pos = pFamily.Parameters.DBName.LastIndexOf("_");
                string prefix = "";
                // An underscore at position 0, or none at all, adds no prefix; otherwise
                // everything after the last underscore plus "-" is used.
                if (pos > 0)
                    prefix = pFamily.Parameters.DBName.Substring(pos + 1) + "-";

                string style = pFamily.Parameters.Stirrup ? ExportUtils.GetResourceString("STIRRUP") : ExportUtils.GetResourceString("STANDARD");

                string side = (pFamily.Parameters.HookOrientStart == EHookOrient.left ? "L" : "R");
                string hookStart = presetAngleToInt(pFamily.Parameters.HookStart).ToString();
                // An end without a hook shows just "0", while a hooked end adds "x" and L or R for
                // its orientation.
                if (pFamily.Parameters.HookStart != EHookAngles.none)
                    hookStart = hookStart + "x" + side;

                side = (pFamily.Parameters.HookOrientEnd == EHookOrient.left ? "L" : "R");
                string hookEnd = presetAngleToInt(pFamily.Parameters.HookEnd).ToString();
                if (pFamily.Parameters.HookEnd != EHookAngles.none)
                    hookEnd = hookEnd + "x" + side;

                name = prefix + style + " - " + hookStart + " - " + hookEnd + " - " + pFamily.Parameters.Code;
            }
            name = MakeValidName(name);
            return name;
        }
    }
}
