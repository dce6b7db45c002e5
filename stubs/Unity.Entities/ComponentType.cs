// Stand-in for Unity.Entities' ComponentType: the component type a query or a new entity names.
using System;

namespace Unity.Entities
{
    public readonly struct ComponentType
    {
        internal readonly Type type;

        private ComponentType(Type type)
        {
            this.type = type;
        }

        public static ComponentType ReadOnly<T>()
        {
            return new ComponentType(typeof(T));
        }

        public static implicit operator ComponentType(Type type)
        {
            return new ComponentType(type);
        }
    }
}
