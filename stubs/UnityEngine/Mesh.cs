// Stand-in for Unity's UnityEngine.Mesh: a plain holder.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
