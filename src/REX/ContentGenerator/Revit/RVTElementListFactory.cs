using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using REX.ContentGenerator.Converters;
using REX.ContentGenerator.Families;

namespace REX.ContentGenerator.Revit
{
    /// <summary>
    /// Base of the host-side factories that list the document's elements of one class T that
    /// they can read, each with its family, and find an element for a family among them.
    /// </summary>
    internal abstract class RVTElementListFactory<T> : RVTFamilyFactory where T : Element
    {
        private CompositeLevel _Elements = new CompositeLevel(null, "", "");

        protected RVTElementListFactory(RvtConversionSettings settings)
            : base(settings)
        {
            new CompositeLevel(_Elements, "", "Elements");
        }

        /// <summary>
        /// Whether the listed element is the one of the family.
        /// </summary>
        protected abstract bool IsElementOf(RVTFamilyCompositeLevel<T> listed, REXFamilyType obj);

        public override void InitList()
        {
            _Elements.GetChildOfName("Elements").Clear();
            base.InitList();
        }

        public override Type[] GetRevitTypesForInit()
        {
            return new Type[] { typeof(T) };
        }

        public override List<string> GetExistingNames(REXFamilyType obj, bool type)
        {
            return GetExistingNames<T>(_Elements);
        }

        public override bool AddElement2FamList(Element el)
        {
            return ValidateElement(el) && AddElement2FamList(el, GetFamily(el, GetCategory(), true), true);
        }

        /// <summary>
        /// Lists an element the factory could read.
        /// </summary>
        public override bool AddElement2FamList(Element el, REXFamilyType ft, bool addToDict)
        {
            T element = el as T;
            if (element == null || ft == null)
            {
                return false;
            }
            new RVTFamilyCompositeLevel<T>(_Elements.GetChildOfName("Elements"), typeof(T).Name, element.Name, new REXFamilyRvtFamily<T>(element, ft));
            if (addToDict)
            {
                AddFamily2ProjectDictionary(el, el, ft);
            }
            return true;
        }

        /// <summary>
        /// The first listed element of the family.
        /// </summary>
        protected override Element FindElementInProject(REXFamilyType obj)
        {
            foreach (CompositeLevel cl in _Elements.GetChildOfName("Elements"))
            {
                RVTFamilyCompositeLevel<T> listed = (RVTFamilyCompositeLevel<T>)cl;
                if (IsElementOf(listed, obj))
                {
                    return listed.FamilyRvtREX.RvtElement;
                }
            }
            return null;
        }
    }
}
