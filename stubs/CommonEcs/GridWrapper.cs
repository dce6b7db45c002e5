// Stand-in for the maker's CommonEcs.GridWrapper: looks up a grid's cell entities by grid or world coordinate.
using Common;
using Unity.Entities;
using Unity.Mathematics;

namespace CommonEcs
{
    public readonly struct GridWrapper
    {
        private readonly Grid2D grid;
        private readonly DynamicBuffer<EntityBufferElement> cells;

        internal GridWrapper(Grid2D grid, DynamicBuffer<EntityBufferElement> cells)
        {
            this.grid = grid;
            this.cells = cells;
        }

        public Maybe<Entity> GetCellEntity(int x, int y)
        {
            if (x < 0 || y < 0 || x >= grid.columnCount || y >= grid.rowCount)
            {
                return Maybe<Entity>.Nothing;
            }
            return new Maybe<Entity>(cells[y * grid.columnCount + x].entity);
        }

        public Maybe<Entity> GetCellEntityAtWorld(int2 worldCoordinate)
        {
            return GetCellEntity(worldCoordinate.x - grid.minCoordinate.x, worldCoordinate.y - grid.minCoordinate.y);
        }
    }
}
