using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Autodesk.Revit.DB;
using REX.Common.ADO;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Base of the host-side factories of one category: it lists the document's elements of the
    /// category, reads an element as a library family (certified when identity data signs it),
    /// finds or creates the element of a library family, keeps identity data and the alias map
    /// entries of elements. A subclass gives the element classes, the descriptions and the
    /// creation of elements.
    /// </summary>
    internal abstract class RVTFamilyFactory
    {
        /// <summary>
        /// The text parameter that holds an element's own identity data, where a factory binds it.
        /// </summary>
        protected const string IdentityParameterName = "REX.Content.Identity";

        protected RvtConversionSettings _Settings;
        private List<REXFamilyType_Label> _Labels = new List<REXFamilyType_Label>();
        /// <summary>
        /// The families of the elements listed by InitList, by unique id, until ResetFamilyBufor.
        /// </summary>
        private Dictionary<string, REXFamilyType> _FamilyBufor = new Dictionary<string, REXFamilyType>();

        public event ElementGenerated EventElementGenerated;

        protected RVTFamilyFactory(RvtConversionSettings settings)
        {
            _Settings = settings;
        }

        #region abstract

        /// <summary>
        /// The element classes InitList collects.
        /// </summary>
        public abstract Type[] GetRevitTypesForInit();
        public abstract List<string> GetExistingNames(REXFamilyType obj, bool type);
        /// <summary>
        /// The element that carries the identity data and parameters of el, or null when the
        /// factory does not take el.
        /// </summary>
        public abstract Element GetElement4ParamIdentity(Element el);
        public abstract bool AddElement2FamList(Element el);
        public abstract bool AddElement2FamList(Element el, REXFamilyType ft, bool addToDict);
        protected abstract string GetFamilyName(Element el);
        protected abstract REXFamilyType CreateNewREXFamily();
        protected abstract ECategoryType GetCategory();
        protected abstract EMaterial GetMaterial(Element el);
        protected abstract REXDescription GetCertifiedDescription(REXDBParams source, Element el);
        protected abstract REXDescription GetUnCertifiedDescription(Element el);
        /// <summary>
        /// Converts host units to base units (fromInterface) or back, in a copy when create_new.
        /// </summary>
        public abstract REXDescription Recalculate(REXDescription desc, bool fromInterface, ECategoryType category, bool create_new);
        protected abstract Element CreateElementInProject(REXFamilyType obj, Element pattern);
        public abstract bool ValidateElement(Element el);
        protected abstract Element FindElementInProject(REXFamilyType obj);
        protected abstract bool IfNameExist(string name);
        protected abstract List<string> GetParameters4Binding(bool element);
        protected abstract List<BuiltInCategory> GetCategories4Binding(bool element);

        #endregion
        #region virtual

        /// <summary>
        /// Lists the document's elements of the classes of GetRevitTypesForInit again.
        /// </summary>
        public virtual void InitList()
        {
            ResetFamilyBufor();
            foreach (Type type in GetRevitTypesForInit())
            {
                foreach (Element el in new FilteredElementCollector(_Settings.RevitDocument).OfClass(type))
                {
                    AddElement2FamList(el);
                }
            }
        }

        public virtual bool OnClose()
        {
            ResetFamilyBufor();
            return true;
        }

        /// <summary>
        /// Adds the identity data the element carries.
        /// </summary>
        protected virtual void FillParamsFromIdentityData(Element el, REXDBParams dbpar)
        {
            string data = GetIdentityDataStringFromEntity(GetElement4ParamIdentity(el));
            if (!string.IsNullOrEmpty(data))
            {
                FillParamsFromString(data, dbpar, ";");
            }
        }

        /// <summary>
        /// The element's identity parameter, or null when it has none.
        /// </summary>
        protected virtual Parameter GetIdentityDataParameter(Element el)
        {
            IList<Parameter> pl = el.GetParameters(IdentityParameterName);
            return pl.Count > 0 ? pl[0] : null;
        }

        /// <summary>
        /// A family is supported by the factory of its own category.
        /// </summary>
        public virtual bool IsElementSupported(REXFamilyType fam, ECategoryType category)
        {
            return fam != null && fam.CategoryType == category;
        }

        /// <summary>
        /// Merges the description read from an uncertified element into the family the map gives
        /// for it; the default keeps the mapped family as it is.
        /// </summary>
        public virtual void FillMappedDescWithUncertDesc(REXFamilyType mappedType, REXDescription uncertified)
        {
        }

        /// <summary>
        /// The factory of the category; a factory serves its own.
        /// </summary>
        public virtual RVTFamilyFactory GetFactory(ECategoryType category)
        {
            return this;
        }

        /// <summary>
        /// The factory that keeps the alias map entries of the factory's elements.
        /// </summary>
        public virtual RVTFamilyFactory GetFactoryForGeneral()
        {
            return this;
        }

        /// <summary>
        /// The factory's category when the element is certified, else UNKNOWN.
        /// </summary>
        public virtual ECategoryType GetCategory(Element el)
        {
            REXFamilyType fam = ValidateElement(el) ? GetFamily(el, GetCategory(), true) : null;
            return fam != null && fam.Certified ? GetCategory() : ECategoryType.UNKNOWN;
        }

        #endregion
        #region families and elements

        /// <summary>
        /// The library family of the element: certified when its identity data is signed, else read
        /// from the element and, where the user or global map names the element, the mapped
        /// family. With convert the values are in base units. Null when the element cannot be
        /// read. Another category's factory (GetFactory) reads it for that category.
        /// </summary>
        public REXFamilyType GetFamily(Element el, ECategoryType category, bool convert)
        {
            if (GetFactory(category) != this)
            {
                return GetFactory(category).GetFamily(el, category, convert);
            }
            REXFamilyType fam;
            if (convert && _FamilyBufor.TryGetValue(el.UniqueId, out fam))
            {
                return fam;
            }
            REXDBParams source = GetParams(el);
            FillParamsFromIdentityData(el, source);
            REXDescription desc = source.GetObject("signature") != null ? GetCertifiedDescription(source, el) : null;
            bool certified = desc != null;
            fam = null;
            if (desc == null)
            {
                desc = GetUnCertifiedDescription(el);
                fam = GetMapElement(el);
                if (fam != null)
                {
                    FillMappedDescWithUncertDesc(fam, desc);
                }
            }
            if (fam == null)
            {
                fam = CreateNewREXFamily();
                fam.Description = desc;
                fam.Certified = certified;
            }
            if (fam.Description == null)
            {
                return null;
            }
            fam.TypeName = (GetElement4ParamIdentity(el) ?? el).Name;
            fam.FamilyName = GetFamilyName(el);
            fam.Material = GetMaterial(el);
            fam.Element = el;
            if (convert)
            {
                fam.Description = Recalculate(fam.Description, true, category, false);
            }
            return fam;
        }

        /// <summary>
        /// The element of the family: found in the document, or, when create is set and the
        /// settings allow it, created, listed as certified and announced by EventElementGenerated.
        /// With convert the family's values are taken as base units and a copy is converted to the
        /// host's; without, the family itself reaches the creation. Another category's factory
        /// (GetFactory) serves that category.
        /// </summary>
        public Element GetElement(REXFamilyType fam, ECategoryType category, bool convert, bool create)
        {
            if (GetFactory(category) != this)
            {
                return GetFactory(category).GetElement(fam, category, convert, create);
            }
            REXFamilyType target = fam;
            if (convert)
            {
                target = (REXFamilyType)fam.Clone();
                target.Description = Recalculate(fam.Description, false, category, true);
            }
            Element el = FindElementInProject(target);
            if (el == null && create && _Settings.CreateNewElement)
            {
                el = CreateElementInProject(target, null);
                if (el != null)
                {
                    target.Certified = true;
                    AddElement2FamList(el, target, false);
                    OnElementGenerated(el.UniqueId);
                }
            }
            return el;
        }

        public List<Element> GetElements(List<REXFamilyType> list, ECategoryType category, bool convert)
        {
            return list.ConvertAll(fam => GetElement(fam, category, convert, true));
        }

        /// <summary>
        /// Raises EventElementGenerated for a new element's unique id.
        /// </summary>
        protected void OnElementGenerated(string id)
        {
            if (EventElementGenerated != null)
            {
                EventElementGenerated(id);
            }
        }

        /// <summary>
        /// Drops the families kept for the listed elements, so that they are read again.
        /// </summary>
        public virtual void ResetFamilyBufor()
        {
            _FamilyBufor.Clear();
        }

        /// <summary>
        /// Keeps the family of a listed element for later reads.
        /// </summary>
        protected void AddFamily2ProjectDictionary(Element el, Element el2, REXFamilyType fam)
        {
            _FamilyBufor[el.UniqueId] = fam;
        }

        /// <summary>
        /// The names of the elements two levels below root: root, its groups, their elements.
        /// </summary>
        protected List<string> GetExistingNames<T>(CompositeLevel root) where T : Element
        {
            List<string> names = new List<string>();
            foreach (CompositeLevel group in root)
            {
                foreach (CompositeLevel entry in group)
                {
                    RVTFamilyCompositeLevel<T> cl = entry as RVTFamilyCompositeLevel<T>;
                    if (cl != null)
                    {
                        names.Add(cl.FamilyRvtREX.RvtElement.Name);
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// The element's double parameters by name, in host units.
        /// </summary>
        protected REXDBParams GetParams(Element el)
        {
            REXDBParams res = new REXDBParams();
            foreach (Parameter p in el.Parameters)
            {
                if (p.StorageType == StorageType.Double)
                {
                    res.SetParam(p.Definition.Name, p.AsDouble());
                }
            }
            return res;
        }

        /// <summary>
        /// The double fields of the description and of its nested descriptions that have settings
        /// in the category, with the description that holds each. A nested field's settings are
        /// looked up by its dotted path, else by its name.
        /// </summary>
        protected List<Tuple<REXDescription, PropertyInfo, FieldParams>> GetFields(REXDescription desc, string category, string root)
        {
            List<Tuple<REXDescription, PropertyInfo, FieldParams>> fields = new List<Tuple<REXDescription, PropertyInfo, FieldParams>>();
            foreach (PropertyInfo pi in desc)
            {
                object val = pi.GetValue(desc, null);
                string path = root == "" ? pi.Name : root + "." + pi.Name;
                FieldParams fp = _Settings.GetParamsForField(path, category) ?? _Settings.GetParamsForField(pi.Name, category);
                if (val is REXDescription)
                {
                    fields.AddRange(GetFields((REXDescription)val, category, path));
                }
                else if (val is double && fp != null)
                {
                    fields.Add(Tuple.Create(desc, pi, fp));
                }
            }
            return fields;
        }

        /// <summary>
        /// Converts the fields of GetFields by their unit types and powers.
        /// </summary>
        protected void RecalculateFields(REXDescription desc, bool fromInterface, string category)
        {
            foreach (Tuple<REXDescription, PropertyInfo, FieldParams> field in GetFields(desc, category, ""))
            {
                double value = (double)field.Item2.GetValue(field.Item1, null);
                FieldParams fp = field.Item3;
                field.Item2.SetValue(field.Item1, fromInterface ? _Settings.GetBaseFromInterface(value, fp.power, fp.unitName) : _Settings.GetInterfaceFromBase(value, fp.power, fp.unitName), null);
            }
        }

        /// <summary>
        /// The name without the characters a host refuses, made unique among the factory's
        /// elements by a number.
        /// </summary>
        protected string VerifyName(string name)
        {
            string cleared = string.Concat(name.Split(REXFamilyType.InvalidNameChars)).Trim();
            string res = cleared;
            for (int i = 1; IfNameExist(res); i++)
            {
                res = cleared + " " + i;
            }
            return res;
        }

        #endregion
        #region identity data

        /// <summary>
        /// Binds the text parameters of GetParameters4Binding to the categories of
        /// GetCategories4Binding, for the element's own data (element) or the project's.
        /// </summary>
        protected void BindParameters(bool element)
        {
            foreach (string name in GetParameters4Binding(element))
            {
                _Settings.RevitDocument.ParameterBindings.Insert(name, GetCategories4Binding(element));
            }
        }

        /// <summary>
        /// Writes the identity data onto the element, where it has an identity parameter.
        /// </summary>
        protected void SetIdentityDataToEntity(Element el, REXFamilyType fam, REXDBParams identity, bool withSignature)
        {
            BindParameters(true);
            Parameter par = GetIdentityDataParameter(el);
            if (par != null)
            {
                par.Set(GetIdentityDataString(identity, fam, withSignature));
            }
        }

        /// <summary>
        /// The identity data the element carries; "" when it has none.
        /// </summary>
        protected string GetIdentityDataStringFromEntity(Element el)
        {
            Parameter par = el != null ? GetIdentityDataParameter(el) : null;
            return par != null ? par.AsString() ?? "" : "";
        }

        /// <summary>
        /// One record of identity data: key=value fields joined by ';', values escaped so that no
        /// ';', '=' or '@' is left in them. withSignature adds the signature, the name of the
        /// family's description type, unless the data has one.
        /// </summary>
        protected string GetIdentityDataString(REXDBParams identity, REXFamilyType fam, bool withSignature)
        {
            List<string> fields = new List<string>();
            foreach (DTableDataObject o in identity.ParamsCollection.DataList)
            {
                fields.Add(o.column + "=" + Uri.EscapeDataString(Convert.ToString(o.data, CultureInfo.InvariantCulture)));
            }
            if (withSignature && identity.GetObject("signature") == null)
            {
                fields.Add("signature=" + Uri.EscapeDataString(fam.Description.GetType().ToString()));
            }
            return string.Join(";", fields);
        }

        /// <summary>
        /// Reads the fields of a record written by GetIdentityDataString into target.
        /// </summary>
        protected void FillParamsFromString(string data, REXDBParams target, string separator)
        {
            foreach (string field in data.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = field.IndexOf('=');
                if (eq > 0)
                {
                    target.SetParam(field.Substring(0, eq).Trim(), Uri.UnescapeDataString(field.Substring(eq + 1)));
                }
            }
        }

        #endregion
        #region maps

        /// <summary>
        /// The family the user map, then the global map, gives for the element's name; null when
        /// unmapped or the category has no map entries.
        /// </summary>
        public REXFamilyType GetMapElement(Element el)
        {
            REXFamilyType fam = CreateNewREXFamily();
            REXDBDescription desc = fam.Description as REXDBDescription;
            List<CompositeLevel> nodes = _Settings.GetAliasNodes((GetElement4ParamIdentity(el) ?? el).Name, GetCategory(), false);
            if (desc == null || nodes.Count == 0)
            {
                return null;
            }
            desc.FillIdentityComposite(nodes[0]);
            fam.Certified = false;
            fam.Mapped = true;
            return fam;
        }

        /// <summary>
        /// Maps the element's name to the family in the user or the global map.
        /// </summary>
        public void SetMapElement(bool user, Element el, REXFamilyType fam)
        {
            CompositeLevel node = ((REXDBDescription)fam.Description).GetIdentityComposite();
            node.AddAttribute("alias", (GetElement4ParamIdentity(el) ?? el).Name);
            _Settings.SetAliasNode(user, GetCategory(), node);
            _FamilyBufor.Remove(el.UniqueId);
        }

        /// <summary>
        /// The label designations of the category; no built-in category has any.
        /// </summary>
        public List<REXFamilyType_Label> Labels
        {
            get { return _Labels; }
        }

        #endregion
    }
}
