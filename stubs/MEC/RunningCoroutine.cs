// Stand-in for Trinary's MEC internals: one running coroutine and the coroutine it waits for, if any.
using System.Collections.Generic;

namespace MEC
{
    internal sealed class RunningCoroutine
    {
        internal readonly CoroutineHandle handle;
        internal readonly IEnumerator<float> routine;
        internal CoroutineHandle? waitingFor;

        internal RunningCoroutine(CoroutineHandle handle, IEnumerator<float> routine)
        {
            this.handle = handle;
            this.routine = routine;
        }
    }
}
