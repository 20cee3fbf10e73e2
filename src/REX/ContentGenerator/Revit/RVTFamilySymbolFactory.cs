using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Revit
{
    /// <summary>
    /// Base of the host-side factories whose elements are types of loadable families of some
    /// categories (GetCategories4Binding): a type is listed when it carries the category's fields
    /// as parameters of their names, found by its name, made by duplicating the type of a family
    /// file's family, read back from its parameters and its identity data.
    /// </summary>
    internal abstract class RVTFamilySymbolFactory : RVTElementListFactory<FamilySymbol>
    {
        protected RVTFamilySymbolFactory(RvtConversionSettings settings)
            : base(settings)
        {
        }

        #region abstract

        /// <summary>
        /// The name of the host type of the family.
        /// </summary>
        protected abstract string GetTypeName(REXFamilyType obj);

        /// <summary>
        /// The family file a type of the family is made from; "" when there is none.
        /// </summary>
        protected abstract string GetFamilyFile(REXFamilyType obj);

        /// <summary>
        /// The identity data stored on a type made for the family.
        /// </summary>
        protected abstract REXDBParams GetIdentity(REXFamilyType obj);

        #endregion
        #region list

        /// <summary>
        /// A type of one of the factory's categories, else null.
        /// </summary>
        public override Element GetElement4ParamIdentity(Element el)
        {
            return el is FamilySymbol && GetCategories4Binding(true).Contains(el.Category.BuiltInCategory) ? el : null;
        }

        public override bool ValidateElement(Element el)
        {
            return GetElement4ParamIdentity(el) != null;
        }

        /// <summary>
        /// Whether any type of the document has the name, listed or not.
        /// </summary>
        protected override bool IfNameExist(string name)
        {
            return new List<Element>(new FilteredElementCollector(_Settings.RevitDocument).OfClass(typeof(FamilySymbol))).Exists(s => s.Name == name);
        }

        #endregion
        #region families and types

        protected override string GetFamilyName(Element el)
        {
            return ((FamilySymbol)el).Family.Name;
        }

        protected override EMaterial GetMaterial(Element el)
        {
            return EMaterial.UNKNOWN;
        }

        /// <summary>
        /// The key of the factory's field settings.
        /// </summary>
        protected virtual string GetFieldCategory()
        {
            return GeneralFunctions.GetCategory(GetCategory());
        }

        /// <summary>
        /// Whether the identity data is signed by the factory's own description type.
        /// </summary>
        protected bool IsOwnSignature(REXDBParams source)
        {
            return source.GetString("signature") == CreateNewREXFamily().Description.GetType().ToString();
        }

        /// <summary>
        /// Reads (write false) the description's fields from the type's parameters of the fields'
        /// names, or writes them; false, changing nothing, when the type lacks one.
        /// </summary>
        protected bool TransferFields(REXDescription desc, Element type, bool write)
        {
            List<Tuple<REXDescription, PropertyInfo, FieldParams>> fields = GetFields(desc, GetFieldCategory(), "");
            if (fields.Exists(f => type.GetParameters(f.Item3.name).Count == 0))
            {
                return false;
            }
            foreach (Tuple<REXDescription, PropertyInfo, FieldParams> field in fields)
            {
                Parameter par = type.GetParameters(field.Item3.name)[0];
                if (write)
                {
                    par.Set((double)field.Item2.GetValue(field.Item1, null));
                }
                else
                {
                    field.Item2.SetValue(field.Item1, par.AsDouble(), null);
                }
            }
            return true;
        }

        public override REXDescription Recalculate(REXDescription desc, bool fromInterface, ECategoryType category, bool create_new)
        {
            REXDescription res = create_new ? (REXDescription)desc.Clone() : desc;
            RecalculateFields(res, fromInterface, GetFieldCategory());
            return res;
        }

        /// <summary>
        /// By default the type of the family's type name.
        /// </summary>
        protected override bool IsElementOf(RVTFamilyCompositeLevel<FamilySymbol> listed, REXFamilyType obj)
        {
            return listed.FamilyRvtREX.RvtElement.Name == GetTypeName(obj);
        }

        /// <summary>
        /// A copy of the type of the family file's family (loaded when missing), named for the
        /// family, its fields and identity data set; null when the family has no family file.
        /// </summary>
        protected override Element CreateElementInProject(REXFamilyType obj, Element pattern)
        {
            string file = GetFamilyFile(obj);
            if (!File.Exists(file))
            {
                return null;
            }
            Document doc = _Settings.RevitDocument;
            string familyName = Path.GetFileNameWithoutExtension(file);
            Element family = new List<Element>(new FilteredElementCollector(doc).OfClass(typeof(Family))).Find(f => f.Name == familyName);
            Family loaded;
            if (family == null && doc.LoadFamily(file, out loaded))
            {
                family = loaded;
            }
            Element template = new List<Element>(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol))).Find(s => ((FamilySymbol)s).Family == family);
            FamilySymbol symbol = ((FamilySymbol)template).Duplicate(VerifyName(GetTypeName(obj)));
            TransferFields(obj.Description, symbol, true);
            SetIdentityDataToEntity(symbol, obj, GetIdentity(obj), true);
            return symbol;
        }

        protected override List<string> GetParameters4Binding(bool element)
        {
            return new List<string>() { IdentityParameterName };
        }

        #endregion
    }
}
