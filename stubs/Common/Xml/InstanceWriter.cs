// Stand-in for the maker's Common.Xml.InstanceWriter: writes an object as an element named after its type, with its persisted properties as attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Common.Xml
{
    public class InstanceWriter
    {
        private readonly Type type;
        private readonly List<PropertyInfo> properties;

        public InstanceWriter(Type type)
        {
            this.type = type;
            properties = PersistedProperties.Of(type);
        }

        public void Write(XmlWriter writer, object instance)
        {
            writer.WriteStartElement(type.Name);
            for (int i = 0; i < properties.Count; ++i)
            {
                object value = properties[i].GetValue(instance);
                if (value != null)
                {
                    writer.WriteAttributeString(properties[i].Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }

            writer.WriteEndElement();
        }
    }
}
