// Stand-in for Unity.Collections' [NativeDisableParallelForRestriction] job field marker (no effect here).
using System;

namespace Unity.Collections
{
    public sealed class NativeDisableParallelForRestrictionAttribute : Attribute
    {
    }
}
