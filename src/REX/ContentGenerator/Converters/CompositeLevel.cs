using System;
using System.Collections.Generic;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// A node of a settings, map or XML tree: its level (tag), name, attributes and children.
    /// </summary>
    public class CompositeLevel
    {
        public string level;
        public string name;
        public Dictionary<string, string> Attributes = new Dictionary<string, string>();
        protected List<CompositeLevel> _Children = new List<CompositeLevel>();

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
    }
}
