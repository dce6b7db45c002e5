// Stand-in for the maker's CommonEcs.EntityBufferElement: an entity in a dynamic buffer (the grid's cells, by index).
using Unity.Entities;

namespace CommonEcs
{
    public readonly struct EntityBufferElement : IBufferElementData
    {
        public readonly Entity entity;

        public EntityBufferElement(Entity entity)
        {
            this.entity = entity;
        }
    }
}
