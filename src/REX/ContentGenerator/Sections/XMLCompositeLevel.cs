using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using REX.ContentGenerator.Converters;

namespace REX.ContentGenerator.Sections
{
    /// <summary>
    /// Reads and writes CompositeLevel trees as XML: an element is a node whose level is its tag,
    /// whose name is its xmlName attribute, and whose text is its value when it has no child
    /// elements.
    /// </summary>
    public static class XMLCompositeLevel
    {
        /// <summary>
        /// The root element's node; an empty node when the file is missing or not XML.
        /// </summary>
        public static CompositeLevel ReadXml(string path)
        {
            try
            {
                return ReadElement(null, XDocument.Load(path).Root);
            }
            catch (Exception)
            {
                return new CompositeLevel(null, "", "");
            }
        }

        public static void WriteXml(CompositeLevel root, string path)
        {
            new XDocument(WriteElement(root)).Save(path);
        }

        private static CompositeLevel ReadElement(CompositeLevel parent, XElement element)
        {
            CompositeLevel cl = new CompositeLevel(parent, element.Name.LocalName, (string)element.Attribute(CompositeLevel.xmlName) ?? "");
            foreach (XAttribute attr in element.Attributes().Where(a => a.Name.LocalName != CompositeLevel.xmlName))
            {
                cl.AddAttribute(attr.Name.LocalName, attr.Value);
            }
            if (!element.HasElements && !element.IsEmpty)
            {
                cl.value = element.Value;
            }
            foreach (XElement child in element.Elements())
            {
                ReadElement(cl, child);
            }
            return cl;
        }

        private static XElement WriteElement(CompositeLevel cl)
        {
            XElement element = new XElement(cl.level);
            if (!string.IsNullOrEmpty(cl.name))
            {
                element.SetAttributeValue(CompositeLevel.xmlName, cl.name);
            }
            foreach (string key in cl.Attributes.Keys)
            {
                element.SetAttributeValue(key, cl.Attributes[key]);
            }
            if (cl.value != null)
            {
                element.Value = cl.value;
            }
            foreach (CompositeLevel child in cl)
            {
                element.Add(WriteElement(child));
            }
            return element;
        }
    }
}
