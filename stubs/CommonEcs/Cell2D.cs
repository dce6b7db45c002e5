// Stand-in for the maker's CommonEcs.Cell2D: a cell entity's grid, coordinates, index and world position.
using Unity.Entities;
using Unity.Mathematics;

namespace CommonEcs
{
    public readonly struct Cell2D : IComponentData
    {
        public readonly Entity gridEntity;
        public readonly int2 gridCoordinate;
        public readonly int2 worldCoordinate;
        public readonly int index;
        public readonly float3 worldPosition;

        public Cell2D(Entity gridEntity, int2 gridCoordinate, int2 worldCoordinate, int index, float3 worldPosition)
        {
            this.gridEntity = gridEntity;
            this.gridCoordinate = gridCoordinate;
            this.worldCoordinate = worldCoordinate;
            this.index = index;
            this.worldPosition = worldPosition;
        }
    }
}
