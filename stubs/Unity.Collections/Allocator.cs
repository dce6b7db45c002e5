// Stand-in for Unity.Collections' Allocator: the lifetime of a native container (memory is managed here).
namespace Unity.Collections
{
    /// <summary>
    /// Temp is 0 here, but in Unity 0 is Invalid, so default(Allocator) differs.
    /// </summary>
    public enum Allocator
    {
        Temp,
        TempJob,
        Persistent
    }
}
