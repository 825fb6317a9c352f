using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UTXmlParser
{
    /// <summary>
    /// Name and value of one XML attribute.
    /// </summary>
    public class Attribute
    {
        public Attribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// One XML element: its name, attributes and child elements in document order.
    /// </summary>
    public class Tag
    {
        private readonly List<Tag> mChildren = new List<Tag>();
        private readonly List<Attribute> mAttributes = new List<Attribute>();

        public Tag(XElement element)
        {
            Name = element.Name.LocalName;
            mAttributes.AddRange(element.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => new Attribute(a.Name.LocalName, a.Value)));
            mChildren.AddRange(element.Elements().Select(e => new Tag(e)));
        }

        public string Name { get; private set; }
        public IEnumerable<Tag> Children { get { return mChildren; } }
        public IEnumerable<Attribute> Attributes { get { return mAttributes; } }

        /// <summary>
        /// Attribute names ignore case, as the configuration mixes lower case and camel case; null when absent.
        /// </summary>
        public Attribute FindAttribute(string name)
        {
            return mAttributes.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Depth-first search of this tag and its descendants by tag name.
        /// </summary>
        public Tag FindTag(string name)
        {
            if (Name == name)
            {
                return this;
            }
            return mChildren.Select(c => c.FindTag(name)).FirstOrDefault(t => t != null);
        }
    }

    /// <summary>
    /// Parses the XML configuration; Root is the document element, whose children are the template tags.
    /// </summary>
    public class XmlParser
    {
        public Tag Root { get; private set; }

        public void Load(string xmlText)
        {
            Root = new Tag(XDocument.Parse(xmlText).Root);
        }

        public Tag FindTag(string name)
        {
            return Root == null ? null : Root.FindTag(name);
        }
    }
}
