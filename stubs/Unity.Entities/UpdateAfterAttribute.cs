// Stand-in for Unity.Entities' [UpdateAfter]: orders a system against another one in the same group.
using System;

namespace Unity.Entities
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class UpdateAfterAttribute : Attribute
    {
        public UpdateAfterAttribute(Type systemType)
        {
            SystemType = systemType;
        }

        public Type SystemType { get; }
    }
}
