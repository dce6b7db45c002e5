// Stand-in for the maker's CommonEcs.Grid2D: the grid entity's size and coordinate range.
using Unity.Entities;
using Unity.Mathematics;

namespace CommonEcs
{
    public struct Grid2D : IComponentData
    {
        public readonly int columnCount;
        public readonly int rowCount;

        public int2 minCoordinate;
        public int2 maxCoordinte;

        public Grid2D(int columnCount, int rowCount)
        {
            this.columnCount = columnCount;
            this.rowCount = rowCount;
            minCoordinate = new int2();
            maxCoordinte = new int2();
        }
    }
}
