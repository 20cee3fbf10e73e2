// Host stand-in (stubs/): the CAD host is not rebuilt. An element of the plain in-memory document:
// an id, a unique id, a name, a category and parameters that read back what was set.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Element
    {
        private string _Name = "";
        private List<Parameter> _Parameters = new List<Parameter>();

        /// <summary>
        /// A new element is added to its document at once, so collectors see it.
        /// </summary>
        protected Element(Document document, BuiltInCategory category)
        {
            Document = document;
            Category = new Category(category);
            UniqueId = Guid.NewGuid().ToString();
            Id = document.Add(this);
            _Name = GetType().Name + " " + Id.Value;
        }

        public Document Document { get; private set; }
        public ElementId Id { get; private set; }
        public string UniqueId { get; private set; }
        public Category Category { get; private set; }

        /// <summary>
        /// A name another element of the same class holds is refused, as by the host.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (Document.GetElements(GetType()).Exists(e => e != this && e.Name == value))
                {
                    throw new ArgumentException("The name " + value + " is already in use.");
                }
                _Name = value;
            }
        }

        public IList<Parameter> Parameters
        {
            get { return _Parameters; }
        }

        /// <summary>
        /// The parameters of the name; a text parameter bound to the element's category is made
        /// on first use.
        /// </summary>
        public IList<Parameter> GetParameters(string name)
        {
            List<Parameter> res = _Parameters.FindAll(p => p.Definition.Name == name);
            if (res.Count == 0 && Document.ParameterBindings.IsBound(name, Category.BuiltInCategory))
            {
                res.Add(AddParameter(name, null, StorageType.String, null));
            }
            return res;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return _Parameters.Find(p => p.BuiltInParameter == parameterId);
        }

        public virtual ElementId GetTypeId()
        {
            return ElementId.InvalidElementId;
        }

        internal Parameter AddParameter(string name, BuiltInParameter? builtIn, StorageType type, object value)
        {
            Parameter p = new Parameter(name, builtIn, type, value);
            _Parameters.Add(p);
            return p;
        }

        internal Parameter AddParameter(BuiltInParameter builtIn, StorageType type, object value)
        {
            return AddParameter(builtIn.ToString(), builtIn, type, value);
        }

        internal virtual void Move(XYZ translation)
        {
        }
    }

    public class ElementId
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(long value)
        {
            Value = value;
        }

        public long Value { get; private set; }
    }

    public class Category
    {
        internal Category(BuiltInCategory category)
        {
            BuiltInCategory = category;
        }

        public BuiltInCategory BuiltInCategory { get; private set; }
    }

    /// <summary>
    /// The project information: one per document.
    /// </summary>
    public class ProjectInfo : Element
    {
        internal ProjectInfo(Document document)
            : base(document, BuiltInCategory.OST_ProjectInformation)
        {
        }
    }
}
