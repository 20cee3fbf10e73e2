using System;
using System.Collections;
using System.Collections.Generic;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// A node of a settings, map or XML tree: its level (tag), name, attributes, text value and
    /// children. Enumerating a node yields its children in order.
    /// </summary>
    public class CompositeLevel : IEnumerable<CompositeLevel>
    {
        /// <summary>
        /// The attribute under which a node's own name is stored in XML.
        /// </summary>
        public static string xmlName = "name";

        public string level;
        public string name;
        public string value;
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        private List<CompositeLevel> _Children = new List<CompositeLevel>();

        /// <summary>
        /// A node made with a parent is added to the parent's children.
        /// </summary>
        public CompositeLevel(CompositeLevel parent, string level, string name)
        {
            this.level = level;
            this.name = name;
            if (parent != null)
            {
                parent._Children.Add(this);
            }
        }

        public void AddAttribute(string key, string value)
        {
            Attributes[key] = value;
        }

        /// <summary>
        /// The attribute's value, or null when it is not set.
        /// </summary>
        public object GetAttribute(string key)
        {
            string val;
            return Attributes.TryGetValue(key, out val) ? val : null;
        }

        /// <summary>
        /// The attribute's value, or "" when it is not set.
        /// </summary>
        public string GetAttributeString(string key)
        {
            string val;
            return Attributes.TryGetValue(key, out val) ? val : "";
        }

        /// <summary>
        /// The first child of the level, or null.
        /// </summary>
        public CompositeLevel GetChildOfLevel(string level)
        {
            return _Children.Find(c => c.level == level);
        }

        /// <summary>
        /// The first child whose attribute has the value, or null.
        /// </summary>
        public CompositeLevel GetChildOfAttribute(string attrName, string attrValue)
        {
            return _Children.Find(c => c.GetAttributeString(attrName) == attrValue);
        }

        /// <summary>
        /// The first child of the name, or null.
        /// </summary>
        public CompositeLevel GetChildOfName(string name)
        {
            return _Children.Find(c => c.name == name);
        }

        /// <summary>
        /// Adds the node unless it is a child already, as a node made with this parent is.
        /// </summary>
        public void AddChild(CompositeLevel child)
        {
            if (!_Children.Contains(child))
            {
                _Children.Add(child);
            }
        }

        public void RemoveChild(CompositeLevel child)
        {
            _Children.Remove(child);
        }

        public void Clear()
        {
            _Children.Clear();
        }

        public IEnumerator<CompositeLevel> GetEnumerator()
        {
            return _Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
