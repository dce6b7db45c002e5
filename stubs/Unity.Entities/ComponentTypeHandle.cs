// Stand-in for Unity.Entities' ComponentTypeHandle<T>: names the component type a chunk array is read for.
namespace Unity.Entities
{
    public struct ComponentTypeHandle<T> where T : struct, IComponentData
    {
    }
}
