// Stand-in for Unity.Entities' IComponentData: marks a struct as a component.
namespace Unity.Entities
{
    public interface IComponentData
    {
    }
}
