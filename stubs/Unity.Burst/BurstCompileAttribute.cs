// Stand-in for Unity.Burst's [BurstCompile] marker (jobs run as plain C# here).
using System;

namespace Unity.Burst
{
    public sealed class BurstCompileAttribute : Attribute
    {
    }
}
