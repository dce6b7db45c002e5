// Stand-in for Unity.Mathematics' float3: a value src only creates.
namespace Unity.Mathematics
{
    public struct float3
    {
    }
}
