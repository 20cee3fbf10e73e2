// Host stand-in (stubs/): the CAD host is not rebuilt. A plain in-memory document that a caller
// creates: its elements by id, the project information, project parameters bound to categories,
// family files in the stand-in's plain format (see RebarShape and Family), and collectors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private long _LastId;
        private List<Element> _Elements = new List<Element>();

        public Document()
        {
            Settings = new Settings();
            ParameterBindings = new BindingMap();
            Reinforcement = new ReinforcementSettings();
            ProjectInformation = new ProjectInfo(this);
        }

        public Settings Settings { get; private set; }
        public ProjectInfo ProjectInformation { get; private set; }
        public BindingMap ParameterBindings { get; private set; }
        internal ReinforcementSettings Reinforcement { get; private set; }

        internal ElementId Add(Element element)
        {
            _Elements.Add(element);
            return new ElementId(++_LastId);
        }

        internal List<Element> GetElements(Type type)
        {
            return _Elements.FindAll(e => type.IsInstanceOfType(e));
        }

        public Element GetElement(ElementId id)
        {
            return _Elements.Find(e => e.Id.Value == id.Value);
        }

        public ICollection<ElementId> Delete(ElementId id)
        {
            List<ElementId> deleted = new List<ElementId>();
            if (_Elements.RemoveAll(e => e.Id.Value == id.Value) > 0)
            {
                deleted.Add(id);
            }
            return deleted;
        }

        /// <summary>
        /// The stand-in computes geometry from the parameters whenever it is read, so there is
        /// nothing to bring up to date here.
        /// </summary>
        public void Regenerate()
        {
        }

        /// <summary>
        /// Loads a family file (XML), named after the file: a RebarShape root makes one rebar shape
        /// (family stays null), a Family root a family with one type (see Family). The name is
        /// taken after the last '\\' or '/', so a Windows path works here too.
        /// </summary>
        public bool LoadFamily(string path, out Family family)
        {
            family = null;
            XElement root = XDocument.Parse(File.ReadAllText(path)).Root;
            string name = Path.GetFileNameWithoutExtension(path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
            if (root.Name.LocalName == "RebarShape")
            {
                new RebarShape(this, new RebarShapeDefinition(root), RebarStyle.Standard, 0, new RebarShapeTerminationsData()).Name = name;
            }
            else
            {
                family = new Family(this, root, name);
            }
            return true;
        }
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    /// <summary>
    /// The document's categories; the library only reads the object.
    /// </summary>
    public class Categories
    {
    }

    /// <summary>
    /// Project parameters: a text parameter of a name that every element of the bound categories
    /// has.
    /// </summary>
    public class BindingMap
    {
        private Dictionary<string, List<BuiltInCategory>> _Bindings = new Dictionary<string, List<BuiltInCategory>>();

        /// <summary>
        /// Binds the name to the categories too; false when it is bound to all of them already.
        /// </summary>
        public bool Insert(string name, IList<BuiltInCategory> categories)
        {
            if (!_Bindings.ContainsKey(name))
            {
                _Bindings.Add(name, new List<BuiltInCategory>());
            }
            List<BuiltInCategory> added = new List<BuiltInCategory>(categories).FindAll(c => !_Bindings[name].Contains(c));
            _Bindings[name].AddRange(added);
            return added.Count > 0;
        }

        internal bool IsBound(string name, BuiltInCategory category)
        {
            List<BuiltInCategory> categories;
            return _Bindings.TryGetValue(name, out categories) && categories.Contains(category);
        }
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementId, XYZ translation)
        {
            document.GetElement(elementId).Move(translation);
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private Document _Document;
        private Type _Class = typeof(Element);

        public FilteredElementCollector(Document document)
        {
            _Document = document;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _Class = type;
            return this;
        }

        /// <summary>
        /// The elements of the class as they are now, in the order they were made.
        /// </summary>
        public FilteredElementIterator GetElementIterator()
        {
            return new FilteredElementIterator(_Document.GetElements(_Class));
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return GetElementIterator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class FilteredElementIterator : IEnumerator<Element>
    {
        private List<Element> _Elements;
        private int _Index = -1;

        internal FilteredElementIterator(List<Element> elements)
        {
            _Elements = elements;
        }

        public Element Current
        {
            get { return _Elements[_Index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            return ++_Index < _Elements.Count;
        }

        public void Reset()
        {
            _Index = -1;
        }

        public void Dispose()
        {
        }
    }
}
