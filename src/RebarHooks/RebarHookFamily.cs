/*
 * Links Revit RebarHookType elements to REX hook family descriptions. AddElement2FamList wraps
 * each hook type in a composite entry and places it in the certified or uncertified group,
 * depending on its REX family. Descriptions are built from the element's style, angle and
 * line-length-factor parameters; certified items also read a seismic flag from the key-value
 * store. CreateElementInProject makes a new hook type with a generated name and writes the
 * description back into it. FindElementInProject searches only the certified group for an entry
 * with matching flags and angle. Recalculate converts the angle value between its two normative
 * forms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using REX.Common;
using REX.Common.Geometry;
using REX.Common.Revit;
using REX.ContentGenerator.Families;
using REX.ContentGenerator.Converters;
using REX.Common.Revit.Geometry;

namespace RebarHooks
{
    /// <summary>
    /// класс для контейнера REXRebarHookType
    /// </summary>
    class RebarHookFamily : RebarFamilyBase
    {
        /// <summary>
        /// The parameterless constructor below forwards null as the settings to this one.
        /// </summary>
        public RebarHookFamily(RebarFamilySettings Settings) : base(Settings)
        {
        }

        public RebarHookFamily() : this(null)
        {
        }

        //получить типы контейнера
        public override Type[] GetRevitTypesForInit()
        {
            // Only RebarHookType elements are requested from the project.
            return new Type[]{typeof(RebarHookType)};
        }

        //
        // Стандартные функции
        //
        public override List<String> GetExistingNames(REXFamilyType type, bool IncludeActualIndexes)
        {
            // Both arguments are ignored; the names come from the RebarHookType entries held in
            // ListFam.
            return GetFamilyNamesCont<RebarHookType>(ListFam);
        }

        public override Element AsRebarHookType(Element rvtElement)
        {
            // Returns the element only when it is a RebarHookType, otherwise null. The return type
            // is Element, so callers cast the result again.
            RebarHookType thisInstance = rvtElement as RebarHookType;
            if (thisInstance == null)
                return null;

            return thisInstance;
        }

        public override bool AddElement2FamList(Element rvtElement)
        {
            // Проверить - это правильный узел?
            RebarHookType thisInstance = rvtElement as RebarHookType;
            if (thisInstance == null)
            {
                return false;
            }

            // The looked-up family may be null; the three-argument overload then treats the
            // element as uncertified.
            REXFamilyType fam = this.GetFamily(rvtElement, ECategoryType.REBAR_HOOK);

            // The element is also registered as generated. The overload's result is ignored, so
            // true is returned as soon as the type check passes.
            AddElement2FamList(rvtElement, fam, true);

            return true;
        }

        //Функция добавления REXElement в семейство.
        public override bool AddElement2FamList(Element rvtElement, REXFamilyType fam, bool IsElementGen)
        {
            // Проверить - это правильный узел?
            RebarHookType thisInstance = rvtElement as RebarHookType;
            if (thisInstance == null)
            {
                return false;
            }

            // A null family counts as uncertified and selects the uncertified group.
            bool isFamilyCertified = fam != null && fam.Certified;
            
            FamilyCollection Level = GetFamilyLevelRVTGroup(isFamilyCertified);

            REXFamilyRvtFamily<RebarHookType> rvtFamily = new REXFamilyRvtFamily<RebarHookType>(thisInstance, fam);

            REXFamilyType_RebarHook fam_as_Hook = fam as REXFamilyType_RebarHook;
            // If fam is not a hook family, nothing is added and the method still returns true.
            if (fam_as_Hook != null)
            {
                // The composite entry carries the label "RebarElement" and the element's name, and
                // it is stored in the group chosen above.
                RVTFamilyCompositeLevel<RebarHookType> comp = new RVTFamilyCompositeLevel<RebarHookType>(Level, "RebarElement", thisInstance.Name, rvtFamily);

                Level.Add(comp);

                AddElement(rvtElement, fam_as_Hook);

                if (IsElementGen)
                {
                    // The same element is passed as both arguments of AddGen.
                    AddGen(rvtElement, rvtElement, fam_as_Hook);
                }
            }
            return true;
        }

        protected override string GetFamilyName(Element instance)
        { 
            return "";
        }

        //сформировать новую семью
        protected override REXFamilyType CreateNewREXFamily()
        {
            return new REXFamilyType_RebarHook();
        }

        protected override ECategoryType GetCategory()
        {
            return ECategoryType.REBAR_HOOK;
        }

        protected override EMaterial GetMaterial(Element instance)
        {
            return EMaterial.UNKNOWN;
        }

        //заполнить новую сертифицированную закладную
        protected override REXDescription GetCertifiedDescription(KeyValueStore item, Element rvtElement)
        {
            // The presence of a "signature" entry decides whether a certified description is
            // produced; without one the method returns null.
            object signature = item.GetParamData("signature");
            RebarHookType instance = AsRebarHookType(rvtElement) as RebarHookType;

            if (signature != null)
            {
                object dbversion = item.GetParamData("db");

                var param = new REXRebarHookDescription();

                int result;
                // Missing "seis" or "angle" entries leave those properties at their defaults.
                if (item.TryGetDataInt("seis", out result))
                {
                    param.Seismic = HookAngleConverter.BoolGetFromInt(result);
                }

                if (item.TryGetDataInt("angle", out result))
                {
                    param.Angle = (EHookAngles)result;
                }
                    
                // This runs after the store values are read, so the element's own angle, and the
                // Angle derived from it, replace any "angle" value read above. Seismic is kept.
                CertValuesFilling(param, instance);    

                return param;
            }
            return null;
            
        }
        

        //заполнить несертифицированную закладную
        protected override REXDescription GetUnCertifiedDescription(Element rvtElement)
        {
            // An uncertified description comes only from the element's parameters, so Seismic
            // stays at its default.
            RebarHookType instance = AsRebarHookType(rvtElement) as RebarHookType;

            REXRebarHookDescription param = new REXRebarHookDescription();

            CertValuesFilling(param, instance);

            return param;
        }

        public override REXDescription Recalculate(REXDescription desc, bool to_Normative, ECategoryType RefFamilyCategory, bool isAddNeeded)
        {
            REXRebarHookDescription param;
            var param_as_Hook = desc as REXRebarHookDescription;
            // With isAddNeeded the result is a copy and desc is left untouched; otherwise desc
            // itself is changed and returned. If desc is not a hook description and no copy is
            // made, null is returned.
            if (isAddNeeded)
            {
                param = new REXRebarHookDescription(param_as_Hook); //создаем дескриптор точно такого же размера и значений
            }
            else
            {
                param = desc as REXRebarHookDescription;
            }


            if (param != null)
            {
                // The conversion always reads the angle from the incoming desc and writes it into
                // param, so it works the same way in the copy and in-place cases.
                if (to_Normative) 
                {
                    param.AngleValue = ProjectUtilities.ConvertHookAngleRu(param_as_Hook.AngleValue, 1, "UC_Angle");
                }
                else
                {
                    param.AngleValue = ProjectUtilities.ConvertHookAngleEu(param_as_Hook.AngleValue, 1, "UC_Angle");
                }
            }

            return param;
        }

        //Create
        protected override Element CreateElementInProject(REXFamilyType fam, Element instance)
        {
            REXFamilyType_RebarHook fam_as_Hook = fam as REXFamilyType_RebarHook;
            if (fam_as_Hook == null)
                return null;


            fam_as_Hook.Parameters.GetDBParams(true,false);

            // Any FamilyName set on the family is used as the base; otherwise a name is composed
            // from the parameters.
            string hookname = BuildFamilyName(fam_as_Hook);

            // The hook type is created from AngleValue and the same 5 that CertValuesWriting later
            // writes as the line-length factor. It is then renamed, and its style, angle and
            // factor are written.
            RebarHookType elem = RebarHookType.Create(ProjectUtilities.GetDocument(), fam_as_Hook.Parameters.AngleValue, 5); //по стандарту размер чертежа
            elem.Name = hookname;

            //перезапись семейства
            CertValuesWriting(fam_as_Hook.Parameters, elem);

            return elem;
        }

        public override bool ValidateElement(Element element)
        {
            // Only the type is checked; the parameter values are not inspected.
            RebarHookType instance = element as RebarHookType;
            if (instance == null)
            {
                return false;
            }

            return true;
        }

        //поиск элемента в файле по типу семейства
        protected override Element FindElementInProject(REXFamilyType fam)
        {
            // A family whose Description is not a hook description never matches.
            REXRebarHookDescription param = fam.Description as REXRebarHookDescription;
            if (param != null)
            {
                //получаем список вариантов узлов
                FamilyCollection ListFamRVT = GetFamilyLevelRVTGroup(true);
                // Only the certified group is searched, so uncertified hooks are never reused
                // here.
                if (ListFamRVT != null)
                {
                    //итерация по всем объектам семейства REX
                    foreach (var item in ListFamRVT)
                    {
                        var item_as_RVT = item as RVTFamilyCompositeLevel<RebarHookType>; //выделяем RVT-часть объекта

                        if (item_as_RVT != null)
                        {
                            var itemDesc = item_as_RVT.FamilyRvtREX.FamilyREX.Description as REXRebarHookDescription;

                            // An empty TypeName accepts any entry; otherwise the entry's hash key
                            // must equal the family's.
                            if ((fam.TypeName == "") || (item_as_RVT.FamilyRvtREX.FamilyREX.GetHashKey() == fam.GetHashKey()))
                            {
                                // itemDesc is dereferenced without a null check, so each certified
                                // entry must carry a hook description.
                                if (param.Seismic == itemDesc.Seismic &&
                                    param.Stirrup == itemDesc.Stirrup &&
                                    param.Angle == itemDesc.Angle)
                                {
                                //пока для заведомо табличных классов
                                    if (param.Angle != EHookAngles.angleUser || (Math.Abs(param.AngleValue - itemDesc.AngleValue) <= 0.001))
                                    {
                                        var instance = item_as_RVT.FamilyRvtREX.RvtElement as RebarHookType;

                                        // When ProjectUtilities.Update is set, the stored
                                        // description is replaced by the searched one and the
                                        // element is rewritten. The first matching entry is
                                        // returned either way.
                                        if (ProjectUtilities.Update)
                                        {
                                            //перезапись семейства
                                            item_as_RVT.FamilyRvtREX.FamilyREX.Description = param;

                                            CertValuesWriting(param, instance);
                                        }

                                        return instance;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        //поиск элемента-закладной по имени
        protected override bool IfNameExist(string name)
        {
            //перебор объектов
            foreach (var cat in ListFam)
            {
                // Searches every group in ListFam, certified or not, and stops at the first Revit
                // element whose name equals the given one exactly.
                foreach (var item in cat)
                {
                    //соответствие имен
                    var cont_item = item as RVTFamilyCompositeLevel<RebarHookType>;
                    if (cont_item != null && cont_item.FamilyRvtREX.RvtElement.Name == name)
                        return true;
                }
            }
            return false;
        }

        protected override Parameter GetNameParameter(Element instance)
        {
            return null;
        }

        protected override REXFamilyRvtFamily<Element> ToRvtFamily(FamilyCollection cl)
        {
            RVTFamilyCompositeLevel<RebarHookType> elem = cl as RVTFamilyCompositeLevel<RebarHookType>;
            // Copies the element and the REX family of the composite entry into a new
            // REXFamilyRvtFamily<Element>.
            return new REXFamilyRvtFamily<Element>(elem.FamilyRvtREX.RvtElement, elem.FamilyRvtREX.FamilyREX);
        }

        protected override string GetIdentityKey()
        {
            return "REX.Content.Identity.RebarHooks";
        }

        protected override List<string> GetGroupOperationNames(bool needMark)
        {
            // The identity key above is reused as the single group operation name.
            return new List<string>() {"REX.Content.Identity.RebarHooks"};
        }

        protected override List<BuiltInCategory> GetBuiltInCategories(bool needMark)
        {
            return new List<BuiltInCategory> { BuiltInCategory.OST_RebarHookDefaultView };
        }

        #region Certified
        private void CertValuesFilling(REXRebarHookDescription param, RebarHookType instance)
        {
            // The hook style is read as an integer, and only the value 1 is treated as a stirrup.
            Parameter paramInstance = instance.get_Parameter(BuiltInParameter.REBAR_HOOK_STYLE);
            int isStirrup = paramInstance.AsInteger();

            double paramScale = REXGeometryRvt.GetParameterDbl(instance, BuiltInParameter.REBAR_HOOK_LINE_LEN_FACTOR);

            double paramAngle = REXGeometryRvt.GetParameterDbl(instance, BuiltInParameter.REBAR_HOOK_ANGLE);

            param.Multiplier = paramScale;
            param.Stirrup = isStirrup == 1; 
            param.AngleValue = paramAngle;
            // Angle is derived from the element's angle value, so the enum and AngleValue stay
            // consistent with the element.
            param.Angle = HookAngleConverter.GetAngle(paramAngle);
        }

        private void CertValuesWriting(REXRebarHookDescription param, RebarHookType instance)
        {
            // Writes back the style and angle, but the line-length factor is always set to 5
            // rather than taken from param.Multiplier.
            Parameter paramInstance = instance.get_Parameter(BuiltInParameter.REBAR_HOOK_STYLE);
            int isStirrup = param.Stirrup ? 1 : 0;
            paramInstance.Set(isStirrup);

            REXGeometryRvt.SetParameter(instance, BuiltInParameter.REBAR_HOOK_ANGLE, param.AngleValue);
            REXGeometryRvt.SetParameter(instance, BuiltInParameter.REBAR_HOOK_LINE_LEN_FACTOR, 5); //по стандарту размер чертежа
            
        }
        #endregion

        protected string BuildFamilyName(REXFamilyType_RebarHook instance)
        {
            string FamilyName = instance.FamilyName;
            if (instance.FamilyName == "")
            {
                string ListType = instance.Parameters.Stirrup ? ProjectUtilities.GetLocStr("STIRRUP") : ProjectUtilities.GetLocStr("STANDARD");

                string ListSeismic = instance.Parameters.Seismic ? " " + ProjectUtilities.GetLocStr("SEISMIC") : "";
                string hook = ProjectUtilities.GetLocStr("HOOK");
                // AngleValue is converted to whole degrees; the absolute value makes negative
                // angles positive. For example, a stirrup that is not seismic, with AngleValue
                // π/2, gives 90 and the name "<STIRRUP> - 90 deg". Convert.ToInt32 rounds to the
                // nearest integer.
                int angleDeg = Convert.ToInt32(Math.Abs(instance.Parameters.AngleValue) * 180 / Math.PI);
                FamilyName = ListType + ListSeismic + " - " + angleDeg.ToString() + " deg";
            }
            // GetCorrectFamName is applied to both given and composed names.
            FamilyName = GetCorrectFamName(FamilyName);
            return FamilyName;
        }
    }
}
