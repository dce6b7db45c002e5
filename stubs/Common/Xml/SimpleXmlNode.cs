// Stand-in for the maker's Common.Xml.SimpleXmlNode: an XML element's tag, attributes and child elements.
using System.Collections.Generic;
using System.Globalization;

namespace Common.Xml
{
    public class SimpleXmlNode
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        internal SimpleXmlNode(string tagName)
        {
            TagName = tagName;
        }

        public string TagName { get; }

        public List<SimpleXmlNode> Children { get; } = new List<SimpleXmlNode>();

        internal void SetAttribute(string name, string value)
        {
            attributes[name] = value;
        }

        public bool HasAttribute(string name)
        {
            return attributes.ContainsKey(name);
        }

        public string GetAttribute(string name)
        {
            attributes.TryGetValue(name, out string value);
            return value;
        }

        public int GetAttributeAsInt(string name)
        {
            return int.Parse(GetAttribute(name), CultureInfo.InvariantCulture);
        }

        public float GetAttributeAsFloat(string name)
        {
            return float.Parse(GetAttribute(name), CultureInfo.InvariantCulture);
        }

        public SimpleXmlNode FindFirstNodeInChildren(string tagName)
        {
            for (int i = 0; i < Children.Count; ++i)
            {
                if (Children[i].TagName == tagName)
                {
                    return Children[i];
                }
            }

            for (int i = 0; i < Children.Count; ++i)
            {
                SimpleXmlNode found = Children[i].FindFirstNodeInChildren(tagName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
