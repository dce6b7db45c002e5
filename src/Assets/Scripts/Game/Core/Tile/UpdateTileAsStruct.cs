/*
 * Request carrying a new TileAsStruct value for the tile at position;
 * DestroyUpdateTileAsStructSystem destroys every such entity after Grid2dSystem runs.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    public readonly struct UpdateTileAsStruct : IComponentData
    {
        public readonly int2 position;
        public readonly TileAsStruct tileValue;

        public UpdateTileAsStruct(int2 position, TileAsStruct tileValue)
        {
            this.position = position;
            this.tileValue = tileValue;
        }
    }
}
