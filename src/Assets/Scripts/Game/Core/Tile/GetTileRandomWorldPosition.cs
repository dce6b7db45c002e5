/*
 * GOAP action that picks a random world point within the tile at tilePosition and stores it in
 * result.
 */
using Common;
using Common.Math;
using GoapBrain;
using UnityEngine;

namespace Game
{
    [Group("Game.Tile")]
    public class GetTileRandomWorldPosition : GoapAtomAction
    {
        /// <summary>
        /// Offsets are drawn within this fixed size from the cell's bottom-left corner, not from
        /// the cell's own width and height.
        /// </summary>
        private const float TILE_WIDTH = 0.16667f;
        private const float TILE_HEIGHT = 0.16667f;

        public NamedIntVector2 tilePosition { get; set; }

        [EditorHint("Selection")]
        public NamedVector3 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            var tile = TileUtils.Grid.GetTile(tilePosition.Value);
            // Asserts that a tile exists at the requested position.
            Assertion.AssertNotNull(tile);

            // Example: draws of 0.1 and 0.05 give the bottom-left position plus (0.1, 0.05, 0).
            float width = UnityEngine.Random.Range(0, TILE_WIDTH);
            float height = UnityEngine.Random.Range(0, TILE_HEIGHT);

            result.Value = tile.Cell.bottomLeftWorldPosition +
                           new Vector3(width, height, 0);
            return GoapResult.SUCCESS;
        }
    }
}
