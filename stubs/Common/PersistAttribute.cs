// Stand-in for the maker's Common.PersistAttribute: marks a property to be saved, with the value used when it is missing.
using System;

namespace Common
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PersistAttribute : Attribute
    {
        public PersistAttribute()
        {
        }

        public PersistAttribute(object defaultValue)
        {
            DefaultValue = defaultValue;
            HasDefaultValue = true;
        }

        public object DefaultValue { get; }

        public bool HasDefaultValue { get; }
    }
}
