// Stand-in for Unity.Entities' IBufferElementData: marks a struct as an element of an entity's dynamic buffer.
namespace Unity.Entities
{
    public interface IBufferElementData
    {
    }
}
