/*
 * Maps Revit rebar hook types to REX rebar hook family descriptions and back. Existing hook types
 * are wrapped and added as children of a composite level. Their descriptions come from the hook's
 * style, angle and length-factor parameters, plus stored seismic and angle-kind values when
 * certified data is present. Creation makes a new hook type from the description's angle, names
 * it, then writes its parameters and identity data. Lookup scans the certified level for an entry
 * whose hook traits match, and Recalculate converts the angle between interface and base units.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.Common.Revit.Geometry;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    internal class RVTRebarHookFactory : RVTRebarFactoryCommon
    {
        public RVTRebarHookFactory(RvtConversionSettings Settings)
            : base(Settings)
        {
        }

        public RVTRebarHookFactory()
            : this(null)
        {
        }

        public override Type[] GetRevitTypesForInit()
        {
            return new Type[] { typeof(RebarHookType) };
        }

        public override List<string> GetExistingNames(REXFamilyType obj, bool type)
        {
            // Both arguments are ignored; the names come from the hook types held in Rebars.
            return GetExistingNames<RebarHookType>(Rebars);
        }

        public override Element GetElement4ParamIdentity(Element el)
        {
            var re = el as RebarHookType;
            if (re != null)
            {
                return re;
            }
            return null;
        }

        public override bool AddElement2FamList(Element el)
        {
            if (!(el is RebarHookType))
            {
                return false;
            }
            // Gets the REX family for the hook under the REBAR_HOOK category, then registers it
            // and also adds it to the project dictionary.
            var fam = GetFamily(el, ECategoryType.REBAR_HOOK, true);
            AddElement2FamList(el, fam, true);

            return true;
        }

        public override bool AddElement2FamList(Element el, REXFamilyType ft, bool addToDict)
        {
            var re = el as RebarHookType;
            if (re == null)
            {
                return false;
            }
            // A null family type counts as uncertified, which selects the uncertified composite
            // level.
            var cert = (ft != null) && ft.Certified;

            var lev = GetCompositeLevel(cert);
            var fam = new REXFamilyRvtFamily<RebarHookType>(re, ft);
            // Only REX rebar hook family types get a composite-level child and identity
            // registration; any other family type still returns true without being added.
            var rfam = ft as REXFamilyType_RebarHook;
            if (rfam != null)
            {
                var cl = new RVTFamilyCompositeLevel<RebarHookType>(lev, "RebarElement", re.Name, fam);
                lev.AddChild(cl);

                RegisterCertifiedInIdentityData(el, rfam);
                if (addToDict)
                {
                    AddFamily2ProjectDictionary(el, el, rfam);
                }
            }

            return true;
        }

        protected override string GetFamilyName(Element el)
        {
            return "";
        }

        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_RebarHook();
        }

        protected override ECategoryType GetCategory()
        {
            return ECategoryType.REBAR_HOOK;
        }

        protected override EMaterial GetMaterial(Element el)
        {
            return EMaterial.UNKNOWN;
        }

        protected override REXDescription GetCertifiedDescription(REXDBParams source, Element el)
        {
            // Certified data is recognised by a stored signature; without one the method returns
            // null.
            var sig = source.GetObject("signature");
            var hk_el = (RebarHookType)GetElement4ParamIdentity(el);
            if (sig != null)
            {
                var odbc = source.GetObject("db");

                var desc = new REXRebarHookDescription();
                int intVal;
                // Seismic and angle kind are set only when present in the stored params.
                if (source.GetInt("seis", out intVal))
                {
                    desc.Seismic = GeneralFunctions.GetBool(intVal);
                }
                if (source.GetInt("angle", out intVal))
                {
                    desc.Angle = (EHookAngles)intVal;
                }
                // This reads stirrup, multiplier and angle value from the element and also
                // replaces the Angle taken from the stored params with one derived from the
                // element's angle.
                GetSizeParametersFromRebarHook(desc, hk_el);
                return desc;
            }

            return null;
        }

        protected override REXDescription GetUnCertifiedDescription(Element el)
        {
            var hk_el = (RebarHookType)GetElement4ParamIdentity(el);

            var desc = new REXRebarHookDescription();
            GetSizeParametersFromRebarHook(desc, hk_el);

            return desc;
        }

        public override REXDescription Recalculate(REXDescription DBdesc, bool fromInterface, ECategoryType category,
            bool create_new)
        {
            var desc_in = DBdesc as REXRebarHookDescription;
            REXRebarHookDescription desc;
            // With create_new a new description is built from the input; otherwise the input
            // object itself is modified.
            if (create_new)
            {
                desc = new REXRebarHookDescription(desc_in);
            }
            else
            {
                desc = desc_in;
            }
            // A description of another type gives null.
            if (desc != null)
            {
                // The source angle is always read from desc_in, so with create_new false the
                // conversion happens in place.
                if (fromInterface)
                {
                    desc.AngleValue = _Settings.GetBaseFromInterface(desc_in.AngleValue, 1, "UC_Angle");
                }
                else
                {
                    desc.AngleValue = _Settings.GetInterfaceFromBase(desc_in.AngleValue, 1, "UC_Angle");
                }
            }

            return desc;
        }

        protected override Element CreateElementInProject(REXFamilyType obj, Element pattern)
        {
            var rbFam = obj as REXFamilyType_RebarHook;

            if (rbFam == null)
            {
                return null;
            }
            // The stored DB params are gathered before the element exists and are written later as
            // its identity data.
            var odbc = rbFam.Parameters.GetDBParams(true, false);

            var fName = SetFamilyName(rbFam);

            // The hook is created with the description's angle and a fixed factor of 5, the same
            // value ApplySizeParameters2RebarHook writes to the line length factor.
            var hk_el = RebarHookType.Create(_Settings.RevitDocument, rbFam.Parameters.AngleValue, 5);
            hk_el.Name = fName;

            ApplySizeParameters2RebarHook(rbFam.Parameters, hk_el);
            SetIdentityDataToEntity(hk_el, obj, odbc, true);

            return hk_el;
        }

        public override bool ValidateElement(Element el)
        {
            if (el is RebarHookType)
            {
                return true;
            }
            return false;
        }

        protected override Element FindElementInProject(REXFamilyType obj)
        {
            // Only the certified composite level is searched.
            var odesc = obj.Description as REXRebarHookDescription;
            if (odesc != null)
            {
                var lev = GetCompositeLevel(true);
                if (lev != null)
                {
                    foreach (CompositeLevel child in lev)
                    {
                        var cl = child as RVTFamilyCompositeLevel<RebarHookType>;
                        if (cl != null)
                        {
                            var desc = cl.FamilyRvtREX.FamilyREX.Description as REXRebarHookDescription;
                            // An empty type name matches any entry; otherwise the cleared names
                            // must agree.
                            if (obj.TypeName == "" || cl.FamilyRvtREX.FamilyREX.ClearedName == obj.ClearedName)
                            {
                                if (odesc.Seismic == desc.Seismic && odesc.Stirrup == desc.Stirrup && odesc.Angle == desc.Angle)
                                {
                                    // For user-defined angles the numeric angle must also agree
                                    // within 0.001 rad; for preset angle kinds the kind alone is
                                    // enough.
                                    if (!(odesc.Angle == EHookAngles.angleUser && Math.Abs(odesc.AngleValue - desc.AngleValue) > 0.001))
                                    {
                                        var el = cl.FamilyRvtREX.RvtElement;
                                        // In update mode the found entry takes over the requested
                                        // description, and its Revit parameters are rewritten
                                        // before it is returned.
                                        if (_Settings.Update)
                                        {
                                            cl.FamilyRvtREX.FamilyREX.Description = odesc;
                                            ApplySizeParameters2RebarHook(odesc, el);
                                        }
                                        return el;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        protected override bool IfNameExist(string Name)
        {
            // Rebars is walked as groups of entries; only hook entries are compared, by their
            // Revit element name.
            foreach (CompositeLevel group in Rebars)
            {
                foreach (CompositeLevel entry in group)
                {
                    var cl = entry as RVTFamilyCompositeLevel<RebarHookType>;
                    if (cl != null)
                    {
                        if (cl.FamilyRvtREX.RvtElement.Name == Name)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        protected override Parameter GetIdentityDataParameter(Element el)
        {
            return null;
        }

        protected override REXFamilyRvtFamily<Element> GetFTfromCL(CompositeLevel cl)
        {
            // Expects a hook composite level and rewraps its element and REX family as a generic
            // Element pair.
            var rrFType = cl as RVTFamilyCompositeLevel<RebarHookType>;

            return new REXFamilyRvtFamily<Element>(rrFType.FamilyRvtREX.RvtElement, rrFType.FamilyRvtREX.FamilyREX);
        }

        protected override string GetProjectParamName()
        {
            // Hook identity data lives in this project parameter, bound only to the Project
            // Information category; the element flags in both binding methods are ignored.
            return "REX.Content.Identity.RebarHooks";
        }

        protected override List<string> GetParameters4Binding(bool element)
        {
            return new List<string>() { "REX.Content.Identity.RebarHooks" };
        }

        protected override List<BuiltInCategory> GetCategories4Binding(bool element)
        {
            return new List<BuiltInCategory>() { BuiltInCategory.OST_ProjectInformation };
        }

        private void GetSizeParametersFromRebarHook(REXRebarHookDescription desc, RebarHookType hookType)
        {
            // A style value of 1 is read as stirrup, any other value as standard.
            var iStirrup = hookType.get_Parameter(BuiltInParameter.REBAR_HOOK_STYLE).AsInteger();
            var mult = hookType.GetParameterDbl(BuiltInParameter.REBAR_HOOK_LINE_LEN_FACTOR);
            var angl = hookType.GetParameterDbl(BuiltInParameter.REBAR_HOOK_ANGLE);
            desc.Multiplier = mult;
            desc.Stirrup = (iStirrup == 1);
            desc.AngleValue = angl;
            // The angle kind is derived from the radian angle by GeneralFunctions.GetAngleRad.
            desc.Angle = GeneralFunctions.GetAngleRad(angl);
        }

        private void ApplySizeParameters2RebarHook(REXRebarHookDescription desc, RebarHookType hookType)
        {
            var hookStirrup = hookType.get_Parameter(BuiltInParameter.REBAR_HOOK_STYLE);
            // Stirrup is written as style 1 and standard as 0, matching the reading in
            // GetSizeParametersFromRebarHook.
            hookStirrup.Set(desc.Stirrup ? 1 : 0);
            hookType.SetParameter(BuiltInParameter.REBAR_HOOK_ANGLE, desc.AngleValue);
            // The factor is always 5; desc.Multiplier is not applied.
            hookType.SetParameter(BuiltInParameter.REBAR_HOOK_LINE_LEN_FACTOR, 5);
        }

        protected string SetFamilyName(REXFamilyType_RebarHook fam)
        {
            string fName = fam.FamilyName;
            // A name is generated only when the family name is empty, and VerifyName runs on
            // either name.
            if (fam.FamilyName == "")
            {
                string system = fam.Parameters.Stirrup ? _Settings.GetGeneralResource("STIRRUP") : _Settings.GetGeneralResource("STANDARD");
                string seism = fam.Parameters.Seismic ? " " + _Settings.GetGeneralResource("SEISMIC") : "";
                string hook = _Settings.GetGeneralResource("HOOK");
                // Radians are turned into whole degrees of the absolute angle, for example an
                // AngleValue of π/2 gives 90 and a name of the STANDARD text followed by " - 90
                // deg" when neither stirrup nor seismic is set.
                var angl = Convert.ToInt32(Math.Abs(fam.Parameters.AngleValue) * 180 / Math.PI);
                fName = system + seism + " - " + angl.ToString() + " deg";
            }
            fName = VerifyName(fName);

            return fName;
        }
    }
}
