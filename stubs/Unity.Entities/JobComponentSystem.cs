// Stand-in for Unity.Entities' JobComponentSystem: a system whose OnUpdate schedules jobs (they run at once here).
using Unity.Jobs;

namespace Unity.Entities
{
    public abstract class JobComponentSystem : ComponentSystemBase
    {
        protected abstract JobHandle OnUpdate(JobHandle inputDeps);

        internal override void RunUpdate()
        {
            OnUpdate(new JobHandle());
        }
    }
}
