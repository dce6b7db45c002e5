// Stand-in for Unity.Entities' ComponentSystem: a system whose OnUpdate runs on the main thread.
namespace Unity.Entities
{
    public abstract class ComponentSystem : ComponentSystemBase
    {
        protected abstract void OnUpdate();

        internal override void RunUpdate()
        {
            OnUpdate();
        }
    }
}
