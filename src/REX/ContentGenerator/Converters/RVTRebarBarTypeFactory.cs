using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.ContentGenerator.Families;
using REX.Common.Revit.Geometry;

namespace REX.ContentGenerator.Converters
{
    internal class RVTRebarBarTypeFactory : RVTRebarFactoryCommon
    {
        RVTRebarHookFactory HookFactory = null;
        RVTMaterialFactory MaterialFactory = null;
        REXFamilyConverter FamilyConverterREX = null;
        #region Constructor
        public RVTRebarBarTypeFactory(RvtConversionSettings Settings, RVTRebarHookFactory FactoryHook, RVTMaterialFactory FactoryMaterial, REXFamilyConverter rexConverter)
            : base(Settings)
        {
            HookFactory = FactoryHook;
            MaterialFactory = FactoryMaterial;
            FamilyConverterREX = rexConverter;
        }
        #endregion
        #region public/protected methods
        /// <summary>
        /// Returns types of elements that should be loaded in one go during the initialization
        /// </summary>
        /// <returns></returns>
        public override System.Type[] GetRevitTypesForInit()
        {
            return new System.Type[] { typeof(Autodesk.Revit.DB.Structure.RebarBarType) };
        }
        /// <summary>
        /// This method is used during certification of types so frames (elements in project) that were not certified before 
        /// contain both types of parameters - certified and uncertified.
        /// </summary>
        /// <param name="mappedType"></param>
        /// <param name="uncertified"></param>
        public override void FillMappedDescWithUncertDesc(REXFamilyType mappedType, REXDescription uncertified)
        {
            if (mappedType.Description != null && uncertified != null)
            {
                REXRebarBarTypeDescription mappedDescRebarBarType = mappedType.Description as REXRebarBarTypeDescription;
                REXRebarBarTypeDescription uncertDescRebarBarType = uncertified as REXRebarBarTypeDescription;
                // Only name, size and steel are copied over; the uncertified description keeps the
                // dimensions read from the element and then replaces the mapped description.
                uncertDescRebarBarType.DBName = mappedDescRebarBarType.DBName;
                uncertDescRebarBarType.BarSize = mappedDescRebarBarType.BarSize;
                uncertDescRebarBarType.Steel = mappedDescRebarBarType.Steel;
                mappedType.Description = uncertDescRebarBarType;
            }
        }
        /// <summary>
        /// Returns existing family types of specific category in project
        /// </summary>
        /// <param name="obj">Returns family names only of same family as the family type obj</param>
        /// <param name="type"></param>
        /// <returns></returns>
        public override System.Collections.Generic.List<string> GetExistingNames(REXFamilyType obj, bool type)
        {
            return GetExistingNames<Autodesk.Revit.DB.Structure.RebarBarType>(Rebars);
        }
        /// <summary>
        /// Element used for identity data setting (in REX identifier)
        /// is a RebarBarType frame that is not directly created from IFC - Rebar frame is converted into a RebarBarType frame.
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public override Autodesk.Revit.DB.Element GetElement4ParamIdentity(Autodesk.Revit.DB.Element el)
        {
            // A bar type is returned directly; for a rebar, its bar type is returned; any other
            // element gives null.
            var el4Convert = REXGeometryRvt.CastRebarBarType(el, _Settings.RevitDocument);
            if (el4Convert != null) { return el4Convert; }
            var barEl = el as Rebar;
            if (barEl != null)
            {
                return REXGeometryRvt.GetRebarBarType(barEl, _Settings.RevitDocument);
            }
            return null;
        }
        /// <summary>
        /// Decide and add the element to family lists - dictionaries with key Rvt family and value REX family type
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public override bool AddElement2FamList(Autodesk.Revit.DB.Element el)
        {
            var bartype = REXGeometryRvt.CastRebarBarType(el, _Settings.RevitDocument);
            if (bartype == null) { return false; }
            var ft = GetFamily(el, ECategoryType.REBAR_BARTYPE, true);
            AddElement2FamList(el, ft, true);
            return true;
        }
        /// <summary>
        /// Decide and add the element to family lists - dictionaries with key Rvt family and value REX family type
        /// </summary>
        /// <param name="el"></param>
        /// <param name="ft"></param>
        /// <param name="addToDict"></param>
        /// <returns></returns>
        public override bool AddElement2FamList(Autodesk.Revit.DB.Element el, REXFamilyType ft, bool addToDict)
        {
            var revElement = REXGeometryRvt.CastRebarBarType(el, _Settings.RevitDocument);
            if (revElement == null) { return false; }
            // A missing family type counts as uncertified.
            bool cert = ft != null && ft.Certified;
            var CL = GetCompositeLevel(cert);
            REXFamilyRvtFamily<RebarBarType> ftRelement =
                new REXFamilyRvtFamily<RebarBarType>(revElement, ft);
            
            REXFamilyType_RebarBarType barTypeFamily = ft as REXFamilyType_RebarBarType;
            // Only a bar type family registers a child in the level tree and identity data; for
            // any other family type this still returns true without registering anything.
            if (barTypeFamily != null)
            {
                RVTFamilyCompositeLevel<RebarBarType> CL_child = new RVTFamilyCompositeLevel<RebarBarType>(
                    CL, "RebarElement", revElement.Name, ftRelement);
                CL.AddChild(CL_child);
                RegisterCertifiedInIdentityData(el, barTypeFamily);
                if (addToDict)
                {
                    //Add element to dictionary - it is usefull only if user went throught the certification
                    AddFamily2ProjectDictionary(el, el, barTypeFamily);
                }
            }
            return true;
        }
        #endregion
        #region protected methods
        /// <summary>
        /// Get family name (in current converter not useful, cause family name is combination of material type code description parameter together with an id of related family)
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        protected override string GetFamilyName(Autodesk.Revit.DB.Element el)
        {
            return "";
        }
        /// <summary>
        /// Factory method - creates RebarBarType family type
        /// </summary>
        /// <returns></returns>
        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_RebarBarType();
        }
        /// <summary>
        /// Returns REX category for current concrete converter
        /// </summary>
        /// <returns></returns>
        protected override ECategoryType GetCategory()
        {
            return ECategoryType.REBAR_BARTYPE;
        }
        /// <summary>
        /// Returns REX material of specific element. Only material of host element where the rebar is assigned.
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        protected override EMaterial GetMaterial(Autodesk.Revit.DB.Element el)
        {
            return EMaterial.UNKNOWN;
        }
        /// <summary>
        /// Returns description of certified family, source is catalogue normaly
        /// </summary>
        /// <param name="source"></param>
        /// <param name="el"></param>
        /// <returns></returns>
        protected override REXDescription GetCertifiedDescription(REXDBParams source, Autodesk.Revit.DB.Element el)
        {
            object oSignature = source.GetObject("signature");
            // The direct cast throws if the element is neither a bar type nor a rebar.
            RebarBarType host_RebarBarType = (RebarBarType)GetElement4ParamIdentity(el);
            if (oSignature != null)
            {
                object oName = source.GetObject("db");
                // A description is built only when the catalogue entry has a signature and a
                // non-empty "db" value; otherwise null is returned.
                if (oName != null && oName.ToString() != "")
                {
                    var desc = new REXRebarBarTypeDescription();
                    string tmp;
                    if (source.GetString("db", out tmp))
                        desc.DBName = tmp;

                    if (source.GetString("Rebar_size", out tmp))
                        desc.BarSize = tmp;

                    if (source.GetString("Steel", out tmp))
                        desc.Steel = tmp;
                    // Sizes always come from the element in the project, not from the catalogue.
                    GetSizeParametersFromRebarType(desc, host_RebarBarType);
                    return desc;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns description of uncertified family - element data
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        protected override REXDescription GetUnCertifiedDescription(Autodesk.Revit.DB.Element el)
        {
            var host_RebarBarType = (RebarBarType)GetElement4ParamIdentity(el);
            var desc = new REXRebarBarTypeDescription();
            GetSizeParametersFromRebarType(desc, host_RebarBarType);
            return desc;
        }
        /// <summary>
        /// Recalculates unit related parameter of description according to settings
        /// </summary>
        /// <param name="DBdesc"></param>
        /// <param name="fromInterface"></param>
        /// <param name="category"></param>
        /// <param name="create_new"></param>
        /// <returns></returns>
        public override REXDescription Recalculate(REXDescription DBdesc, bool fromInterface, ECategoryType category, bool create_new)
        {
            REXRebarBarTypeDescription newDesc;
            REXRebarBarTypeDescription DB_desc = DBdesc as REXRebarBarTypeDescription;

            // With create_new the input description is copied and left as it is; without it the
            // input is scaled in place and returned.
            if (create_new)
                newDesc = new REXRebarBarTypeDescription(DB_desc);
            else
                newDesc = DBdesc as REXRebarBarTypeDescription;

            // A description that is not a bar type description gives null, and nothing is scaled.
            if (newDesc != null)
            {
                double unitRatio;
                if (fromInterface)
                    unitRatio = _Settings.GetBaseFromInterface(1, 1, "UC_SectionDim");
                else
                    unitRatio = _Settings.GetInterfaceFromBase(1, 1, "UC_SectionDim");

                // The same ratio applies to every length, including the four hook sets, so
                // converting with fromInterface true and then false returns the original values
                // when the two ratios are reciprocal.
                newDesc.StandardBendDiameter = newDesc.StandardBendDiameter * unitRatio;
                newDesc.StirrupBendDiameter = newDesc.StirrupBendDiameter * unitRatio;
                newDesc.StandardBendDiamBar = newDesc.StandardBendDiamBar * unitRatio;
                newDesc.StirrupBendDiamBar = newDesc.StirrupBendDiamBar * unitRatio;
                newDesc.StandardBendDiamHook = newDesc.StandardBendDiamHook * unitRatio;
                newDesc.StirrupBendDiamHook = newDesc.StirrupBendDiamHook * unitRatio;
                newDesc.BarDiameter = newDesc.BarDiameter * unitRatio;
                newDesc.BarHook.RecalculateParameters(unitRatio);
                newDesc.BarHookSeismic.RecalculateParameters(unitRatio);
                newDesc.StirrupHook.RecalculateParameters(unitRatio);
                newDesc.StirrupHookSeismic.RecalculateParameters(unitRatio);
            }
            return newDesc;
        }
        /// <summary>
        /// Create new Rvt element under specific family
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        protected override Autodesk.Revit.DB.Element CreateElementInProject(REXFamilyType obj, Autodesk.Revit.DB.Element pattern)
        {
            var barTypeFamily = obj as REXFamilyType_RebarBarType;
            if (barTypeFamily == null) { return null; }
            var revParams = barTypeFamily.Parameters.GetDBParams(true, false);
            string ElName = SetFamilyName(barTypeFamily);
            // The name is set before any parameters, so a name rejected by Revit stops creation
            // before sizes or material are applied.
            var RevitElement = Autodesk.Revit.DB.Structure.RebarBarType.Create(_Settings.RevitDocument);
            RevitElement.Name = ElName;
            // Set parameters - Rebar size
            ApplySizeParameters2RebarType(barTypeFamily.Parameters, RevitElement);
            // Set parameters - Material - Stell rebar
            ApplyMaterial2RebarType(barTypeFamily.Parameters, RevitElement);
            //Following method sets only identity parameters on element automatically no other changes on Bimelement are necessary - identity data is the only data that is not set before
            //Additional identity data should be the stuff that is set automatically on Rvt element after creation. Uncertified land usually
            SetIdentityDataToEntity(RevitElement, obj, revParams, true);
            return RevitElement;
        }
        /// <summary>
        /// Check if element el could be converted to RebarBarType
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        public override bool ValidateElement(Autodesk.Revit.DB.Element el)
        {
            if (GetElement4ParamIdentity(el) != null) { return true; }
            else { return false; }
        }
        /// <summary>
        /// Iterate through project elements and check if one of them is not equal to input family type.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected override Autodesk.Revit.DB.Element FindElementInProject(REXFamilyType obj)
        {
            REXRebarBarTypeDescription descU = obj.Description as REXRebarBarTypeDescription;
            if (descU != null)
            {
                CompositeLevel CL = GetCompositeLevel(true);
                if (CL != null)
                {
                    // Returns the first matching element, so with duplicate matches the one listed
                    // first wins.
                    foreach (CompositeLevel CLc in CL)
                    {
                        RVTFamilyCompositeLevel<Autodesk.Revit.DB.Structure.RebarBarType> sysCL = CLc as RVTFamilyCompositeLevel<Autodesk.Revit.DB.Structure.RebarBarType>;
                        if (sysCL != null)
                        {
                            REXRebarBarTypeDescription descC = sysCL.FamilyRvtREX.FamilyREX.Description as REXRebarBarTypeDescription;
                            // An empty type name matches any candidate; otherwise the cleared
                            // names must be equal. In both cases the catalogue name, steel and bar
                            // size must all be equal.
                            if (obj.TypeName == "" || sysCL.FamilyRvtREX.FamilyREX.ClearedName == obj.ClearedName)
                            {
                                if (descU.DBName == descC.DBName && descU.Steel == descC.Steel
                                    && descU.BarSize == descC.BarSize)
                                    return sysCL.FamilyRvtREX.RvtElement;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Check if there is already an element in project with a particular name
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        protected override bool IfNameExist(string Name)
        {
            foreach (CompositeLevel CLfam in Rebars)
            {
                foreach (CompositeLevel CL in CLfam)
                {
                    var revCL = CL as RVTFamilyCompositeLevel<Autodesk.Revit.DB.Structure.RebarBarType>;
                    // Names are compared with exact, case-sensitive string equality.
                    if (revCL != null && revCL.FamilyRvtREX.RvtElement.Name == Name)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns identity data parameter from element, there is no identity data parameter for this
        /// category so method is not implemented
        /// </summary>
        /// <param name="el"></param>
        /// <returns></returns>
        protected override Autodesk.Revit.DB.Parameter GetIdentityDataParameter(Autodesk.Revit.DB.Element el)
        {
            return null;
        }

        protected override REXFamilyRvtFamily<Autodesk.Revit.DB.Element> GetFTfromCL(CompositeLevel cl)
        {
            // Assumes the level holds bar types; any other level fails on the null cast.
            var sysCL = cl as RVTFamilyCompositeLevel<Autodesk.Revit.DB.Structure.RebarBarType>;
            return new REXFamilyRvtFamily<Autodesk.Revit.DB.Element>(sysCL.FamilyRvtREX.RvtElement, sysCL.FamilyRvtREX.FamilyREX);
        }
        /// <summary>
        /// Returns string identifies identity data parameter name which is an important part of a given converter, useful to check another parameters
        /// </summary>
        /// <returns></returns>
        protected override string GetProjectParamName()
        {
            return "REX.Content.Identity.RebarTypes";
        }
        /// <summary>
        /// Returns list of strings that identify parameters that are not used for element identification - usualy size - so could be changed without 
        /// recertification of the element, chanhe of the material is similar and usually should be covered by some kind of check methods
        /// It is used when the identification of the element above the revit dafault one is done (parameter REX.Content.Identity.XX where XX is preffix)
        /// </summary>
        /// <returns></returns>
        protected override System.Collections.Generic.List<string> GetParameters4Binding(bool element)
        {
            return new System.Collections.Generic.List<string>() { "REX.Content.Identity.RebarTypes" };
        }
        protected override System.Collections.Generic.List<BuiltInCategory> GetCategories4Binding(bool element)
        {
            // Identity parameters are bound to project information, since bar types have no
            // identity data parameter of their own.
            return new System.Collections.Generic.List<BuiltInCategory>() { BuiltInCategory.OST_ProjectInformation };
        }
        /// <summary>
        /// Gets REX description from RebarBarType Element
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="barType"></param>
        private void GetSizeParametersFromRebarType(REXRebarBarTypeDescription desc, RebarBarType barType)
        {
            //Note default bar diameter is stored separately
            double diameter = REXGeometryRvt.GetParameterDbl(barType, BuiltInParameter.REBAR_BAR_DIAMETER);
            double standardDiameter = REXGeometryRvt.GetParameterDbl(barType, BuiltInParameter.REBAR_STANDARD_BEND_DIAMETER);
            double stirrupDiameter = REXGeometryRvt.GetParameterDbl(barType, BuiltInParameter.REBAR_STIRRUP_BEND_DIAMETER);
            double standardHookDiameter = REXGeometryRvt.GetParameterDbl(barType, BuiltInParameter.REBAR_STANDARD_HOOK_BEND_DIAMETER);
            // No stirrup hook bend diameter is read from the type, so the stirrup bend diameter
            // fills both stirrup hook and stirrup bar fields.
            double stirrupHookDiameter = stirrupDiameter;
            desc.BarDiameter = diameter;//diameter
            desc.StandardBendDiameter = standardDiameter;//standardBendDiameter
            desc.StirrupBendDiameter = stirrupDiameter;//stirrupBendDiameter
            desc.StandardBendDiamHook = standardHookDiameter;//standardBendDiamHook
            desc.StirrupBendDiamHook = stirrupHookDiameter;//stirrupBendDiamHook
            desc.StandardBendDiamBar = standardDiameter;//standardBendDiamBar
            desc.StirrupBendDiamBar = stirrupHookDiameter;//stirrupBendDiamBar
        }
        /// <summary>
        /// Sets REX description parameters to RebarBarType element
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="barType"></param>
        private void ApplySizeParameters2RebarType(REXRebarBarTypeDescription desc, RebarBarType barType)
        {
            REXGeometryRvt.GetParameterDbl(barType, BuiltInParameter.REBAR_BAR_DIAMETER);
            // Margin added to the bar diameter when a bend diameter from the description would not
            // exceed it; it is in the same units as the description values.
            double delta = 0.000001;
            // The three bend diameters are set to 10 before the bar diameter is written, so the
            // bar diameter is applied while every bend diameter is already larger than it; the
            // real bend values follow once the bar diameter is in place.
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_STANDARD_BEND_DIAMETER, 10);
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_STIRRUP_BEND_DIAMETER, 10);
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_STANDARD_HOOK_BEND_DIAMETER, 10);
            // A bend diameter at or below the bar diameter is raised to bar diameter plus delta,
            // so each bend diameter set on the type stays strictly larger than the bar. Example:
            // bar 0.05, stirrup bend 0.04 gives 0.050001; stirrup bend 0.08 stays 0.08.
            double stirDiam = (desc.StirrupBendDiameter < desc.BarDiameter + delta) ? desc.BarDiameter + delta : desc.StirrupBendDiameter;
            double standDiam = (desc.StandardBendDiameter < desc.BarDiameter + delta) ? desc.BarDiameter + delta : desc.StandardBendDiameter;
            double standHookDiam = (desc.StandardBendDiamHook < desc.BarDiameter + delta) ? desc.BarDiameter + delta : desc.StandardBendDiamHook;
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_BAR_DIAMETER, desc.BarDiameter);
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_STANDARD_BEND_DIAMETER, standDiam);
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_STIRRUP_BEND_DIAMETER, stirDiam);
            REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_STANDARD_HOOK_BEND_DIAMETER, standHookDiam);
            if (desc.PlainBar)
            {
                // A plain bar sets deformation type to 1, a deformed bar to 0.
                REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_BAR_DEFORMATION_TYPE, 1);
            }
            else
            {
                REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_BAR_DEFORMATION_TYPE, 0);
            }
            // Every hook type already in the document is permitted on this bar type before the
            // hooks built for each angle are configured.
            var fElementCollector = new FilteredElementCollector(_Settings.RevitDocument);
            IEnumerator<Element> fElementIterator = fElementCollector.OfClass(typeof(RebarHookType)).GetElementIterator();
            // Reset is called before the loop, so iteration always starts from the first element.
            fElementIterator.Reset();
            while (fElementIterator.MoveNext())
            {
                RebarHookType hookType = fElementIterator.Current as RebarHookType;
                // A non-hook element from the collector is skipped without error.
                if (hookType != null)
                    barType.SetHookPermission(hookType.Id, true);
            }
            var hookAngles = GetAngleList();
            // Each angle is configured for all four combinations of stirrup and seismic, so every
            // angle gets twelve hook calls in total.
            foreach (EHookAngles angle in hookAngles)
            {
                SetHookLength2RebarType(angle, true, false, desc, barType);
                SetHookLength2RebarType(angle, false, false, desc, barType);
                SetHookLength2RebarType(angle, true, true, desc, barType);
                SetHookLength2RebarType(angle, false, true, desc, barType);
            }
        }
        /// <summary>
        /// Set material parameters to Rvt element
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="barType"></param>
        private void ApplyMaterial2RebarType(REXRebarBarTypeDescription desc, RebarBarType barType)
        {
            // CreateNewElement is shared with the material factory. It is turned off so the first
            // lookup only finds an existing material of the steel name, turned on only for the
            // fallback, and restored at the end, so the caller's value is kept on every path that
            // returns normally.
            bool settingsCreateNew = _Settings.CreateNewElement;
            _Settings.CreateNewElement = false;
            var mType = new REXFamilyType_Material("", "", EElementType.UNKNOWN, true, EMaterial.STEEL);
            mType.Parameters.NAME = desc.Steel;
            // Looks up the material by steel name first, so an existing material is reused before
            // any new one is created.
            Element RebarMaterial = this.MaterialFactory.GetElement(mType, ECategoryType.MATERIAL, true, true);
            if (RebarMaterial == null)
            {
                _Settings.CreateNewElement = true;
                // No material matched the steel name, so a default steel material named steel name
                // plus "_Rebar" is built, with both characteristics set to the yield stress from
                // the description.
                mType = FamilyConverterREX.GetFamilyDefault(EElementType.UNKNOWN, EMaterial.STEEL, ECategoryType.MATERIAL, desc.Steel + "_Rebar") as REXFamilyType_Material;
                if (mType != null)
                {
                    mType.Parameters.Characteristics.RE = desc.CharacteristicYieldStress;
                    mType.Parameters.Characteristics.RT = desc.CharacteristicYieldStress;
                    RebarMaterial = this.MaterialFactory.GetElement(mType, ECategoryType.MATERIAL, true, true);
                }
            }
            // If neither lookup nor creation gave a material, the bar type keeps whichever
            // material it already had.
            if (RebarMaterial != null)
            {
                REXGeometryRvt.SetParameter(barType, BuiltInParameter.REBAR_MATERIAL_PARAM, RebarMaterial.Id);
            }
            _Settings.CreateNewElement = settingsCreateNew;
        }
        /// <summary>
        /// Create hook elements and register them to right place in catalogue - adds child national standard family to ucertified_families
        /// Register hook type (properties) to RebarBarType
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="stirrup"></param>
        /// <param name="seismic"></param>
        /// <param name="desc"></param>
        /// <param name="barType"></param>
        private void SetHookLength2RebarType(EHookAngles angle, bool stirrup, bool seismic, REXRebarBarTypeDescription desc, RebarBarType barType)
        {
            var hType = new REXFamilyType_RebarHook();
            //This makes also shure Hook type was submited under national family - it will add all children miss match of family descriptions will cause hook is a child of some other national family type
            //Maybe some attention should be given to category of the child passed
            hType.Parameters.Angle = angle;
            // Each hook uses a multiplier of one and is identified only by angle, seismic and
            // stirrup.
            hType.Parameters.Multiplier = 1.0;
            hType.Parameters.Seismic = seismic;
            hType.Parameters.Stirrup = stirrup;
            RebarHookType RebarHook = HookFactory.GetElement(hType, ECategoryType.REBAR_HOOK, true, true) as RebarHookType;
            if (RebarHook != null)
            {
                barType.SetHookPermission(RebarHook.Id, true);
                // Automatic hook lengths are switched off first; otherwise the tangent and hook
                // lengths set next would not be the ones used.
                barType.SetAutoCalcHookLengths(RebarHook.Id, false);
                barType.SetHookTangentLength(RebarHook.Id, GetStraightLengthOfDiffrenceHook(angle, stirrup, seismic, desc));
                // The full hook length is written only when rebar shapes define hooks; the tangent
                // length is always written.
                if (RebarShapeDefinesHooks)
                {
                    barType.SetHookLength(RebarHook.Id, GetHookLength(angle, stirrup, seismic, desc));
                }
            }
        }
        /// <summary>
        /// Calculate tangent length landing directly at a point where circle region is finished - used for hook components
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="stirrup"></param>
        /// <param name="seismic"></param>
        /// <param name="desc"></param>
        /// <returns></returns>
        private double GetStraightLengthOfDiffrenceHook(EHookAngles angle, bool stirrup, bool seismic, REXRebarBarTypeDescription desc)
        {
            // barDiameter is read but the sum uses desc.BarDiameter directly; both hold the same
            // value.
            double pureHookLength = desc.GetHookLength(stirrup, seismic, angle);
            double realHookLength = 0;
            double barDiameter = desc.BarDiameter;
            // Stirrup hooks use the stirrup bend diameter; all others use the standard one.
            double bendDiameter = stirrup ? desc.StirrupBendDiameter : desc.StandardBendDiameter;
            if (angle == EHookAngles.angle90) { realHookLength = (bendDiameter / 2.0) + desc.BarDiameter; }
            else if (angle == EHookAngles.angle135) { realHookLength = (bendDiameter / 2.0) + desc.BarDiameter; }
            else if (angle == EHookAngles.angle180) { realHookLength = (bendDiameter / 2.0) + desc.BarDiameter; }
            // The tangent length is the hook length from the description plus half the bend
            // diameter plus one bar diameter. Example: hook 0.3, bend 0.2, bar 0.02 gives 0.3 +
            // 0.1 + 0.02 = 0.42. For an angle outside 90, 135 and 180 only the hook length is
            // returned.
            return pureHookLength + realHookLength;
        }
        /// <summary>
        /// Calculates hook full length that consists of: 
        /// "straight length of the hook" + 
        /// "perimeter of circle region around bend diameter" + 
        /// "nonstraight part in the end of tension bar position" -barDia/2)
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="stirrup"></param>
        /// <param name="seismic"></param>
        /// <param name="desc"></param>
        /// <returns></returns>
        public double GetHookLength(EHookAngles angle, bool stirrup, bool seismic, REXRebarBarTypeDescription desc)
        {
            double onlyHookLength = desc.GetHookLength(stirrup, seismic, angle);
            double fullHookLength = onlyHookLength;
            double perimeterBendDiameter;
            double barDiameter = desc.BarDiameter;
            double bendDiameter = stirrup ? desc.StirrupBendDiameter : desc.StandardBendDiameter;
            switch (angle)
            {
                case EHookAngles.angle90:
                    // At 90 degrees no arc is added; the result equals the tangent length computed
                    // in GetStraightLengthOfDiffrenceHook.
                    fullHookLength = onlyHookLength + (bendDiameter / 2.0) + barDiameter;
                    break;
                case EHookAngles.angle135:
                    // Three quarters of pi radians is 135 degrees; multiplied by the bend radius
                    // plus half a bar, it gives the arc length along the bar centre line.
                    double roundPartAngle135 = System.Math.PI * (3.0 / 4.0); //135 degree
                    perimeterBendDiameter = roundPartAngle135 * ((bendDiameter / 2.0) + (barDiameter / 2.0));
                    // Example for 135 degrees: bend 0.2, bar 0.02, hook 0.3 gives arc 2.356 * 0.11
                    // = 0.259, so the full length is 0.259 + 0.3 - 0.1 - 0.02 = 0.439.
                    fullHookLength = perimeterBendDiameter + onlyHookLength - (bendDiameter / 2.0) - barDiameter;
                    break;
                case EHookAngles.angle180:
                    // Half of pi times (bend + bar) equals pi times the centre line radius, which
                    // is the arc of a half circle, even though the factor differs from the 135
                    // degree case.
                    double roundPartAngle180 = System.Math.PI * (1.0 / 2.0); // 180 degree
                    perimeterBendDiameter = roundPartAngle180 * (bendDiameter + barDiameter);
                    // Example for 180 degrees: bend 0.2, bar 0.02, hook 0.3 gives arc 1.571 * 0.22
                    // = 0.346, so the full length is 0.3 + 0.346 - 0.1 - 0.02 = 0.526.
                    fullHookLength = onlyHookLength + perimeterBendDiameter - (bendDiameter / 2.0) - barDiameter;
                    break;
                // For any other angle the description hook length is returned unchanged.
                default:
                    break;
            }
            return fullHookLength;
        }


        /// <summary>
        /// Sets the three angles configured for each bar type and the order they are processed in.
        /// </summary>
        private List<EHookAngles> GetAngleList()
        {
            return new List<EHookAngles>()
            {
                EHookAngles.angle90,
                EHookAngles.angle135,
                EHookAngles.angle180,
            };
        }
        /// <summary>
        /// Builds the name for a new bar type from the family name, or from size and steel when the
        /// family name is empty.
        /// </summary>
        protected string SetFamilyName(REXFamilyType_RebarBarType fam)
        {
            string name = fam.FamilyName;
            // An explicit family name is used as it is; either way the name goes through
            // VerifyName before use.
            if (fam.FamilyName == "")
            {
                int ind = fam.Parameters.DBName.IndexOf("_");
                string nat = fam.Parameters.DBName;
                if (ind > 0) nat = fam.Parameters.DBName.Substring(ind + 1);
                // The national part is what follows the first underscore in DBName. For "BS
                // 8666_2005" the name is only the bar size; for any other catalogue the steel is
                // appended, for example size "12" and steel "B500" give "12-B500".
                string data = (nat == "BS 8666_2005") ? fam.Parameters.BarSize : fam.Parameters.BarSize + "-" + fam.Parameters.Steel;
                name = data;
            }
            name = VerifyName(name);
            return name;
        }
        #endregion
    }
}
