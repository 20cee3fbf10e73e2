/*
 * Converts between Revit elements and REX family descriptions (sections, materials, rebar shapes,
 * bar types, hooks and registered custom categories) by routing each request to a matching
 * factory. The constructor builds the factories in dependency order on one shared conversion
 * settings object, and their element-generated events are relayed through a single event. Lookups
 * pick a factory either by category value or by asking each factory in turn whether it accepts an
 * element. Most public methods catch every exception and return null or false. The IMapConverter
 * part loads, resets and saves the user and global maps held by the settings.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;

using REX.ContentGenerator.Families;
using REX.ContentGenerator.Geometry;
using REX.ContentGenerator.Map;
using REX.Common.Geometry;

namespace REX.ContentGenerator.Converters
{
    public class RVTFamilyConverter : IMapConverter
    {
        #region private field

        /// <summary>
        /// Built-in factories; each is created once in the constructor and shares the same
        /// _Settings instance.
        /// </summary>
        private RVTMaterialFactory _MaterialFactory;
        private RVTSectionFactory _SectionFactory;

        private RVTMaterialPropertySetFactory _MaterialPropertySetFactory;

        private RVTRebarShapeFactory _RebarShapeFactory;
        private RVTRebarBarTypeFactory _RebarBarFactory;
        private RVTRebarHookFactory _RebarHookFactory;
        private RVTRebarBarFactory _RebarFactory;

        private RvtConversionSettings _Settings;
        private REXFamilyConverter _FamilyConverterREX;

        private RVTContentMapper _Mapper;

        /// <summary>
        /// Custom factories keyed by the name passed to RegisterCustomFactory;
        /// GetFactory(ECategoryType) never returns them, so custom lookups go through this
        /// dictionary directly.
        /// </summary>
        private Dictionary<string,RVTFamilyFactory> _CustomFactories;

        #endregion private field

        #region constructors

        public RVTFamilyConverter(ExternalCommandData commandData, bool initialize)
            : this(commandData.Application.ActiveUIDocument.Document, initialize)
        { }

        /// <summary>
        /// Creation order matters: the property-set factory must exist before the material factory,
        /// the hook factory before the shape and bar-type factories, and shape, bar-type and hook
        /// factories before the rebar factory, because each is passed to the next constructor. Only
        /// the section, material, hook, shape and bar-type factories get their events forwarded.
        /// </summary>
        public RVTFamilyConverter(Document doc, bool initialize)
        {
            _Settings = new RvtConversionSettings(doc);
            _FamilyConverterREX = new REXFamilyConverter();

            _SectionFactory = new RVTSectionFactory(_Settings);
            _SectionFactory.EventElementGenerated += new ElementGenerated(EventElementGeneratedFunction);

            _MaterialPropertySetFactory = new RVTMaterialPropertySetFactory(_Settings);

            _MaterialFactory = new RVTMaterialFactory(_Settings, _MaterialPropertySetFactory);
            _MaterialFactory.EventElementGenerated += new ElementGenerated(EventElementGeneratedFunction);

            _RebarHookFactory = new RVTRebarHookFactory(_Settings);
            _RebarHookFactory.EventElementGenerated += new ElementGenerated(EventElementGeneratedFunction);

            _RebarShapeFactory = new RVTRebarShapeFactory(_Settings, _RebarHookFactory);
            _RebarShapeFactory.EventElementGenerated += new ElementGenerated(EventElementGeneratedFunction);

            _RebarBarFactory = new RVTRebarBarTypeFactory(_Settings, _RebarHookFactory,_MaterialFactory, _FamilyConverterREX);
            _RebarBarFactory.EventElementGenerated += new ElementGenerated(EventElementGeneratedFunction);

            _RebarFactory = new RVTRebarBarFactory(_Settings, _RebarShapeFactory, _RebarBarFactory, _RebarHookFactory);

            _CustomFactories = new Dictionary<string, RVTFamilyFactory>();

            // The mapper receives this converter, so it is created after all factories exist.
            _Mapper = new RVTContentMapper(this);

            // With initialize false the factory lists are not loaded here; InitGlobal can be
            // called later.
            if(initialize)
            {
                InitGlobal();
            }
        }

        #endregion constructors

        #region IContentConverter

        public event ElementGenerated EventElementGenerated;

        public RVTContentMapper ContentMapper
        {
            get { return _Mapper; }
        }

        public IRvtContentSettings Settings
        {
            get { return _Settings; }
        }

        #endregion IContentConverter

        #region public method

        /// <summary>
        /// Loads the list of each built-in factory, then of every custom factory registered so far;
        /// a factory registered later runs its own InitList in RegisterCustomFactory.
        /// </summary>
        public void InitGlobal()
        {
            List<string> Formats = new List<string>();
            var DisplayUnitFormat = _Settings.RevitDocument.Settings.Categories;
            _SectionFactory.InitList();
            _MaterialFactory.InitList();
            _MaterialPropertySetFactory.InitList();
            _RebarShapeFactory.InitList();
            _RebarBarFactory.InitList();
            _RebarHookFactory.InitList();
            foreach (RVTFamilyFactory fac in _CustomFactories.Values)
            {
                fac.InitList();
            }
        }

        /// <summary>
        /// GetFactory throws for CUSTOM and any other unmapped category; the catch turns that, like
        /// any factory failure, into null.
        /// </summary>
        public REXFamilyType GetFamily(Element el, ECategoryType category)
        {
            try
            {
                if (el == null || category == ECategoryType.UNKNOWN)
                    return null;
                else
                {
                    return GetFactory(category).GetFamily(el, category, true);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only names added through RegisterCustomFactory are found; an unknown name returns null
        /// without throwing.
        /// </summary>
        public REXFamilyType GetFamily(Element el, String customCategory)
        {
            try
            {
                if (el == null || !_CustomFactories.ContainsKey(customCategory) )
                    return null;
                else
                {
                    return _CustomFactories[customCategory].GetFamily(el, ECategoryType.CUSTOM, true);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves a family without a given category in two passes: first the category reported by
        /// the factory that accepts the element, then a probe of the built-in factories alone. Any
        /// exception along the way yields null.
        /// </summary>
        public REXFamilyType GetFamily(Element el)
        {
            try
            {
                if (el == null)
                    return null;
                else
                {
                    //najpierw pr³bujemy z zapisanej tablicy
                    var cat = GetCertifiedCategoryOfElement(el);
                    // For a custom category each accepting custom factory is tried in dictionary
                    // order, and only a certified result is returned; if none is certified the
                    // method stops with null instead of falling through to the probe below.
                    if(cat != ECategoryType.UNKNOWN)
                    {
                        if(cat == ECategoryType.CUSTOM)
                        {
                            foreach (RVTFamilyFactory fac in _CustomFactories.Values)
                            {
                                if (fac.ValidateElement(el))
                                {
                                    var rex = fac.GetFamily(el, REX.ContentGenerator.Families.ECategoryType.CUSTOM, true);
                                    if (rex.Certified)
                                        return rex;
                                }
                            }
                            return null;
                        }
                        else
                        {
                            return GetFamily(el, cat);
                        }
                    }

                    // jesli nie to szukamy na siln¹ rêkê
                    cat = GetCategory(el);
                    if (cat != ECategoryType.UNKNOWN)
                    {
                        // GetCategory reports every section as SECTION_DB, so when the database
                        // lookup finds nothing the parametric section variant is tried as well;
                        // for example an element with no database match but a parametric one
                        // returns the SECTION_PARAM family.
                        if (cat == ECategoryType.SECTION_DB)
                        {
                            var fam = GetFamily(el, ECategoryType.SECTION_DB);
                            if (fam != null)
                                return fam;
                            else
                                return GetFamily(el, ECategoryType.SECTION_PARAM);
                        }
                        else
                        {
                            return GetFamily(el, cat);
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Reverse direction of GetFamily: builds or finds the Revit element for a REX family using
        /// the factory for the given category; unsupported categories and failures give null.
        /// </summary>
        public Autodesk.Revit.DB.Element GetElement(REXFamilyType el, ECategoryType category)
        {
            try
            {
                if (el == null || category == ECategoryType.UNKNOWN)
                    return null;
                else
                {
                    return GetFactory(category).GetElement(el, category, true, true);
                }
            }
            catch
            {
                return null;
            }
        }

        public Autodesk.Revit.DB.Element GetElement(REXFamilyType_Custom el, string customCategory)
        {
            try
            {
                if (el == null || !_CustomFactories.ContainsKey(customCategory))
                    return null;
                else
                {
                    return _CustomFactories[customCategory].GetElement(el, ECategoryType.CUSTOM, true, true);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike most methods here there is no catch, so an unsupported category throws
        /// ExceptionContentGenerator to the caller.
        /// </summary>
        public REXDescription Recalculate(REXDescription DBdesc, bool fromInterface, ECategoryType category, bool create_new)
        { 
            return GetFactory(category).Recalculate(DBdesc, fromInterface, category, create_new);
        }

        public void ApplyCharacteristic2PropertySet(REXMaterialCharacteristics MatChar, Element mat, EMaterial matType)
        { 
            // GetFactory(MATERIAL) always returns the material factory, so the cast succeeds; the
            // property-set factory may still be null and is then skipped silently.
            RVTMaterialFactory fac = GetFactory(ECategoryType.MATERIAL) as RVTMaterialFactory;
            if(fac!=null)
            {
                var propertySetFactory = fac.GetPropertySetFactory();
                if(propertySetFactory!=null)
                {
                    propertySetFactory.ApplyCharacteristic2PropertySet(MatChar, mat, matType);
                }
            }
        }

        /// <summary>
        /// Uses the category stored on the family itself instead of a parameter.
        /// </summary>
        public Element GetElement(REXFamilyType el)
        {
            try
            {
                if (el == null || el.CategoryType == ECategoryType.UNKNOWN)
                    return null;
                else
                {
                    // specialna obs³uga dla Custom, tam trzeba odczytaæ w pod-selekcji kategorie
                    if(el.CategoryType == ECategoryType.CUSTOM)
                    {
                        // A CUSTOM family that is not a REXFamilyType_Custom, or whose custom
                        // category is not registered, falls through to the null at the end.
                        var ucust = el as REXFamilyType_Custom;
                        if(ucust!=null)
                        {
                            if (_CustomFactories.ContainsKey(ucust.CustomCategory))
                            {
                                return _CustomFactories[ucust.CustomCategory].GetElement(el, ECategoryType.CUSTOM, true, true);
                            }
                            // jak ktoœ nie zarejestrowa³ klasy do Custom z tej strony, to chyba zwracamy nulla
                        }
                    }
                    else
                    {
                        return GetFactory(el.CategoryType).GetElement(el, el.CategoryType, true, true);                       
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty list when the category is unsupported or the factory
        /// throws.
        /// </summary>
        public List<Element> GetElements(List<REXFamilyType> list, ECategoryType category)
        {
            try
            {
                return GetFactory(category).GetElements(list, category, true);
            }
            catch
            {
                return null;
            }
        }

        public Rebar CreateRebar(REXFamilyType_Rebar rebar, Element host)
        {
            try
            {
                return _RebarFactory.CreateRebar(rebar, host);
            }

            catch
            {
                return null;
            }
        }

        /// <summary>
        /// On failure every out parameter still has to be assigned before returning, so they are
        /// reset to null or 0 and a null contour is returned.
        /// </summary>
        public Contour_3D GetRebarContour(Rebar rebar, out REXxyz normal, out double spacing, out int count, out REXxyz distribution)
        {
            try
            {
                return _RebarFactory.GetRebarContour(rebar, out normal, out spacing, out count, out distribution);
            }
            catch
            {
                normal = null;
                spacing = 0;
                count = 0;
                distribution = null;
                return null;
            }            
        }

        /// <summary>
        /// Returns the category of the first factory that accepts the element, in the order used by
        /// GetFactory(Element); UNKNOWN when no factory accepts it.
        /// </summary>
        public ECategoryType GetCertifiedCategoryOfElement(Element el)
        {
            RVTFamilyFactory fac = GetFactory(el);
            if (fac != null)
            {
                return fac.GetCategory(el);
            }
            else
            {
                return ECategoryType.UNKNOWN;
            }
        }


        /// <summary>
        /// Calls OnClose on the section, material, rebar shape, bar type and hook factories and
        /// then on the settings.
        /// </summary>
        public void Close()
        {
            _SectionFactory.OnClose();
            _MaterialFactory.OnClose();
            _RebarShapeFactory.OnClose();
            _RebarBarFactory.OnClose();
            _RebarHookFactory.OnClose();
            _Settings.OnClose();
        }

        /// <summary>
        /// No catch: an unsupported category throws to the caller.
        /// </summary>
        public List<string> GetExistingNames(REXFamilyType el, ECategoryType category, bool typeNames)
        {
            return GetFactory(category).GetExistingNames(el, typeNames);
        }

        /// <summary>
        /// Registration succeeds only when the name is not already a category known to the
        /// settings, is not registered yet, and both the parameters and templates files exist;
        /// otherwise it returns false and changes nothing. Registering the same name twice
        /// therefore returns true once and false the second time.
        /// </summary>
        public bool RegisterCustomFactory<T_REXFamilyType, T_REXDescription>(string name,string parametersFilePath,string templatesFilePath,string templatesDirectory, BuiltInCategory category)
            where T_REXFamilyType : new() where T_REXDescription : new()
        {
            bool ok = false;
            if(_Settings.GetCategory(name) == ECategoryType.UNKNOWN)
            {
                if (!_CustomFactories.ContainsKey(name))
                {
                    if (File.Exists(parametersFilePath) && File.Exists(templatesFilePath))
                    {
                        // Templates and parameters are loaded into the shared settings before the
                        // factory is built, since the factory is constructed from those settings
                        // under the same name.
                        _Settings.LoadCustomTemplatesFile(name, templatesFilePath, templatesDirectory);
                        _Settings.LoadCustomParametersFile(name, parametersFilePath);

                        var fac = new RVTCustomFactory<T_REXFamilyType, T_REXDescription>(category, name, _Settings);
                        _CustomFactories.Add(name, fac);

                        // InitList runs here because InitGlobal may already have run before this
                        // registration.
                        fac.InitList();
                        ok = true;
                    }
                }
            }
            return ok;
        }

        // podczas modyfikacji obiektu na bie¿¹co np. w RHINO dobrze jest sobie sprawdziæ na bierz¹co czy modyfikacja kóltuje i czy jeszcze mieœci siê w parametrach modelu
        public bool IsElementSupported(REXFamilyType fam, ECategoryType category)
        {
            try
            {
                // An unsupported category throws inside GetFactory and is reported as false.
                return GetFactory(category).IsElementSupported(fam,category);
            }
            catch
            { }
            return false;
        }

        #endregion IContentConverter

        #region IMapConverter

        /// <summary>
        /// A non-Element argument is cast to null and yields null.
        /// </summary>
        REXFamilyType IMapConverter.GetFamilyForMap(object elem, ECategoryType type)
        {
            try
            {
                var el = elem as Element;
                if (el != null)
                {
                    return GetFamily(el, type);
                }
            }
            catch { }
            return null;
        }

        REXFamilyType IMapConverter.GetMapElement(object elem, ECategoryType category)
        {
            try
            {
                if (elem == null || category == ECategoryType.UNKNOWN)
                    return null;
                else
                {
                    var el = elem as Element;
                    if (el != null)
                    {
                        // Map entries are read through the general factory of the category's
                        // factory, not from the category factory itself.
                        return GetFactory(category).GetFactoryForGeneral().GetMapElement(el);
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Null input, UNKNOWN category, a non-Element object and any exception all end without a
        /// change and without an error.
        /// </summary>
        void IMapConverter.SetMapElement(bool user, object elem, REXFamilyType fam, ECategoryType category)
        {
            try
            {
                if (elem == null || category == ECategoryType.UNKNOWN)
                    return;
                else
                {
                    var el = elem as Element;
                    if (el != null)
                    {
                        GetFactory(category).GetFactoryForGeneral().SetMapElement(user, el, fam);
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Buffered families are cleared before the map changes, so later lookups are rebuilt
        /// against the newly loaded map.
        /// </summary>
        void IMapConverter.LoadUserMap(string path)
        {
            ResetFamilyBufor();
            _Settings.LoadUser(path);
        }

        void IMapConverter.ReloadGlobalMap()
        {
            ResetFamilyBufor();
            _Settings.ResetGlobalMap();
        }

        void IMapConverter.ResetUserMap()
        {
            ResetFamilyBufor();
            _Settings.ResetUserMap();
        }

        /// <summary>
        /// Saving does not change the map, so the family buffers are left as they are.
        /// </summary>
        void IMapConverter.SaveUserMap(string path)
        {
            _Settings.SaveUser(path);
        }

        void IMapConverter.SaveGlobalMap()
        {
            _Settings.SaveGlobal();
        }

        /// <summary>
        /// GetFactory throws for unsupported categories rather than returning null, so the null
        /// check never fails and that exception reaches the caller.
        /// </summary>
        List<REXFamilyType_Label> IMapConverter.GetLabels(ECategoryType category)
        {
            // tu trzeba ¿ywà rodzinê odpytaæ
            var fac = GetFactory(category);
            if(fac!=null)
                return fac.GetFactory(category).Labels;

            return null;
        }

        #endregion IMapConverter

        #region private method

        /// <summary>
        /// Clears the cached families of the five built-in factories.
        /// </summary>
        private void ResetFamilyBufor()
        {
            _SectionFactory.ResetFamilyBufor();
            _MaterialFactory.ResetFamilyBufor();
            _RebarBarFactory.ResetFamilyBufor();
            _RebarHookFactory.ResetFamilyBufor();
            _RebarShapeFactory.ResetFamilyBufor();
        }

        /// <summary>
        /// Passes the generated element id on to subscribers; the null check covers the case where
        /// nobody subscribed.
        /// </summary>
        private void EventElementGeneratedFunction(string id)
        {
            if (EventElementGenerated != null)
            {
                EventElementGenerated(id);
            }
        }

        /// <summary>
        /// Both section variants share one factory. CUSTOM, UNKNOWN and any other value throw,
        /// which the catching callers turn into null or false.
        /// </summary>
        private RVTFamilyFactory GetFactory(ECategoryType type)
        {
            switch (type)
            {
                case ECategoryType.SECTION_PARAM:
                case ECategoryType.SECTION_DB:
                    return _SectionFactory;

                case ECategoryType.MATERIAL:
                    return _MaterialFactory;

                case ECategoryType.REBAR_SHAPE:
                    return _RebarShapeFactory;

                case ECategoryType.REBAR_BARTYPE:
                    return _RebarBarFactory;
                case ECategoryType.REBAR_HOOK:
                    return _RebarHookFactory;

                default:
                    throw new ExceptionContentGenerator("Selected category isn't supported by current version of ContentGenerator");
            }
        }

        /// <summary>
        /// The first factory that accepts the element wins, so the check order decides which
        /// factory handles an element accepted by more than one; custom factories come after all
        /// built-ins, in dictionary enumeration order. A null element returns null.
        /// </summary>
        private RVTFamilyFactory GetFactory(Element el)
        {
            if (el != null)
            {
                if (_SectionFactory.ValidateElement(el)) return _SectionFactory;
                if (_MaterialFactory.ValidateElement(el)) return _MaterialFactory;
                if (_RebarShapeFactory.ValidateElement(el)) return _RebarShapeFactory;
                if (_RebarBarFactory.ValidateElement(el)) return _RebarBarFactory;
                if (_RebarHookFactory.ValidateElement(el)) return _RebarHookFactory; 
                if (_CustomFactories.Count > 0)
                {
                    foreach (RVTFamilyFactory fac in _CustomFactories.Values)
                    {
                        if (fac.ValidateElement(el))
                        {
                            return fac;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same probe order as GetFactory(Element) but without custom factories, and sections
        /// always map to SECTION_DB; an element accepted only by a custom factory gives UNKNOWN.
        /// </summary>
        private ECategoryType GetCategory(Element el)
        {
            if (_SectionFactory.ValidateElement(el)) return ECategoryType.SECTION_DB;
            if (_MaterialFactory.ValidateElement(el)) return ECategoryType.MATERIAL;
            if (_RebarShapeFactory.ValidateElement(el)) return ECategoryType.REBAR_SHAPE;
            if (_RebarBarFactory.ValidateElement(el)) return ECategoryType.REBAR_BARTYPE;
            if (_RebarHookFactory.ValidateElement(el)) return ECategoryType.REBAR_HOOK;

            return ECategoryType.UNKNOWN;
        }

        #endregion private method
    }
}
