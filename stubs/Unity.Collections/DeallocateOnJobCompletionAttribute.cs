// Stand-in for Unity.Collections' [DeallocateOnJobCompletion] job field marker (managed memory: no effect here).
using System;

namespace Unity.Collections
{
    public sealed class DeallocateOnJobCompletionAttribute : Attribute
    {
    }
}
