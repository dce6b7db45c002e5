/*
 * Answers the lot-bounds and exit queries from serialized settings. Awake registers providers for
 * the lot's maximum tile positions, the exit tile on either side, and a world point just beyond
 * that exit.
 */
using Common;
using Unity.Mathematics;
using UnityEngine;

namespace Game {
    public class LotHandler : AcademiaComponent {
        /// <summary>
        /// Defaults to the last column index, so positions run from 0 to DEFAULT_COLUMNS - 1.
        /// </summary>
        [SerializeField]
        private int maxPosX = WorldGrid.DEFAULT_COLUMNS - 1;

        [SerializeField]
        private int maxPosY = WorldGrid.DEFAULT_ROWS - 1;

        [SerializeField]
        private Vector2Int leftExitTile;

        [SerializeField]
        private Vector2Int rightExitTile;

        private void Awake() {
            GameQueries.GET_LOT_MAX_POS_X.RegisterProvider(parameter => maxPosX);
            GameQueries.GET_LOT_MAX_POS_Y.RegisterProvider(parameter => maxPosY);
            GameQueries.GET_EXIT_TILE_POSITION.RegisterProvider(ResolveExitTilePosition);
            GameQueries.GET_OUTSIDE_MAP_POSITION.RegisterProvider(ResolveOutsideMapPosition);
        }

        private int2 ResolveExitTilePosition(HorizontalDirection direction) {
            var exitTile = direction == HorizontalDirection.LEFT ? leftExitTile : rightExitTile;
            return new int2(exitTile.x, exitTile.y);
        }

        /// <summary>
        /// Starts at the exit tile's cell centre and moves one tile width outward: left for LEFT,
        /// right otherwise. For example, a centre x of 5 with width 1 gives 4 for LEFT; only x
        /// changes.
        /// </summary>
        private Vector3 ResolveOutsideMapPosition(HorizontalDirection direction) {
            var grid = TileUtils.ResolveTileGrid();
            var exitPosition = ResolveExitTilePosition(direction);
            var exitTile = grid.GetTile(exitPosition.x, exitPosition.y);
            var position = exitTile.Cell.centerWorldPosition;
            position.x += direction == HorizontalDirection.LEFT ? -grid.TileWorldWidth : grid.TileWorldWidth;
            return position;
        }
    }
}
