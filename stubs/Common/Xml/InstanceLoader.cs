// Stand-in for the maker's Common.Xml.InstanceLoader: sets an object's persisted properties from an element's attributes, or from the [Persist] default when missing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Common.Xml
{
    public class InstanceLoader
    {
        private readonly List<PropertyInfo> properties;

        public InstanceLoader(Type type)
        {
            properties = PersistedProperties.Of(type);
        }

        public void Load(SimpleXmlNode node, object instance)
        {
            for (int i = 0; i < properties.Count; ++i)
            {
                PropertyInfo property = properties[i];
                if (node.HasAttribute(property.Name))
                {
                    object value = Convert.ChangeType(node.GetAttribute(property.Name), property.PropertyType, CultureInfo.InvariantCulture);
                    property.SetValue(instance, value);
                    continue;
                }

                PersistAttribute persist = property.GetCustomAttribute<PersistAttribute>(true);
                if (persist.HasDefaultValue)
                {
                    property.SetValue(instance, Convert.ChangeType(persist.DefaultValue, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
