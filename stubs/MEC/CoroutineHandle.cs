// Stand-in for Trinary's MEC CoroutineHandle: names a coroutine started by Timing.RunCoroutine.
namespace MEC
{
    public readonly struct CoroutineHandle
    {
        internal readonly int id;

        internal CoroutineHandle(int id)
        {
            this.id = id;
        }
    }
}
