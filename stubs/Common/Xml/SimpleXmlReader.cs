// Stand-in for the maker's Common.Xml.SimpleXmlReader: reads XML text into SimpleXmlNodes (on System.Xml).
using System.Xml;

namespace Common.Xml
{
    public static class SimpleXmlReader
    {
        // Returns a document node (empty tag name) whose children are the top elements.
        public static SimpleXmlNode Read(string xmlText)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlText);

            SimpleXmlNode root = new SimpleXmlNode("");
            AddChildren(document, root);
            return root;
        }

        private static void AddChildren(XmlNode source, SimpleXmlNode target)
        {
            foreach (XmlNode child in source.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                SimpleXmlNode node = new SimpleXmlNode(child.Name);
                foreach (XmlAttribute attribute in child.Attributes)
                {
                    node.SetAttribute(attribute.Name, attribute.Value);
                }

                AddChildren(child, node);
                target.Children.Add(node);
            }
        }
    }
}
