// Stand-in for Unity.Collections' [ReadOnly] job field marker (no effect here).
using System;

namespace Unity.Collections
{
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
