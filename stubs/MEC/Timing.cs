// Stand-in for Trinary's MEC Timing: coroutines that yield floats, stepped once a frame; WaitUntilDone waits for another coroutine.
using System.Collections.Generic;

namespace MEC
{
    public static class Timing
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        private static readonly List<RunningCoroutine> RUNNING = new List<RunningCoroutine>();
        private static readonly HashSet<int> RUNNING_IDS = new HashSet<int>();

        private static int nextId = 1;
        private static CoroutineHandle? pendingWait;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            var coroutineRun = new RunningCoroutine(new CoroutineHandle(nextId++), coroutine);
            RUNNING.Add(coroutineRun);
            RUNNING_IDS.Add(coroutineRun.handle.id);
            Step(coroutineRun);
            return coroutineRun.handle;
        }

        public static float WaitUntilDone(CoroutineHandle handle)
        {
            pendingWait = handle;
            return float.NaN;
        }

        internal static void UpdateCoroutines()
        {
            foreach (var coroutineRun in RUNNING.ToArray())
            {
                if (RUNNING_IDS.Contains(coroutineRun.handle.id))
                {
                    Step(coroutineRun);
                }
            }
        }

        public static void KillCoroutines(CoroutineHandle handle)
        {
            RUNNING.RemoveAll(coroutineRun => coroutineRun.handle.id == handle.id);
            RUNNING_IDS.Remove(handle.id);
        }

        internal static void KillAllCoroutines()
        {
            RUNNING.Clear();
            RUNNING_IDS.Clear();
            pendingWait = null;
        }

        private static void Step(RunningCoroutine coroutineRun)
        {
            if (coroutineRun.waitingFor.HasValue)
            {
                if (RUNNING_IDS.Contains(coroutineRun.waitingFor.Value.id))
                {
                    return;
                }
                coroutineRun.waitingFor = null;
            }

            pendingWait = null;
            if (!coroutineRun.routine.MoveNext())
            {
                RUNNING.Remove(coroutineRun);
                RUNNING_IDS.Remove(coroutineRun.handle.id);
                return;
            }

            // Every running coroutine moves one step per UpdateCoroutines call, whatever float it
            // yielded; only NaN after WaitUntilDone holds it back. MEC instead treats a yielded
            // float as the time to resume at, so timed waits end at once here.
            if (float.IsNaN(coroutineRun.routine.Current) && pendingWait.HasValue)
            {
                coroutineRun.waitingFor = pendingWait;
            }
            pendingWait = null;
        }
    }
}
