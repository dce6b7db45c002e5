// Stand-in for Unity.Entities' [UpdateInGroup]: puts a system in a group (initialization, simulation or presentation).
using System;

namespace Unity.Entities
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UpdateInGroupAttribute : Attribute
    {
        public UpdateInGroupAttribute(Type groupType)
        {
            GroupType = groupType;
        }

        public Type GroupType { get; }
    }
}
