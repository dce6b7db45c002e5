// Stand-in helper of the maker's Common.Xml InstanceWriter/InstanceLoader: the [Persist] properties of primitive or string type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Common.Xml
{
    internal static class PersistedProperties
    {
        public static List<PropertyInfo> Of(Type type)
        {
            List<PropertyInfo> result = new List<PropertyInfo>();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite)
                {
                    continue;
                }

                if (!property.PropertyType.IsPrimitive && property.PropertyType != typeof(string))
                {
                    continue;
                }

                if (property.GetCustomAttribute<PersistAttribute>(true) == null)
                {
                    continue;
                }

                result.Add(property);
            }

            return result;
        }
    }
}
