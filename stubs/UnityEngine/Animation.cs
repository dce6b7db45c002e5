// Stand-in for Unity's UnityEngine.Animation: a plain holder.
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
    }
}
