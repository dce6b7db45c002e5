// Stand-in for the maker's CommonEcs.Grid2dSystem: each frame finds the grid entity (Grid2D and its cell buffer) and offers it as a GridWrapper.
using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    public class Grid2dSystem : ComponentSystem
    {
        private EntityQuery query;
        private GridWrapper gridWrapper;

        protected override void OnCreate()
        {
            query = GetEntityQuery(ComponentType.ReadOnly<Grid2D>(), ComponentType.ReadOnly<EntityBufferElement>());
        }

        protected override void OnUpdate()
        {
            var gridEntities = query.ToEntityArray(Allocator.Temp);
            var gridEntity = gridEntities[gridEntities.Length - 1];
            gridWrapper = new GridWrapper(EntityManager.GetComponentData<Grid2D>(gridEntity), EntityManager.GetBuffer<EntityBufferElement>(gridEntity));
        }

        public GridWrapper GridWrapper => gridWrapper;
    }
}
