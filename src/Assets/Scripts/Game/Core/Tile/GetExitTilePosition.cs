/*
 * GOAP action that queries the exit tile position for the side given by horizontalDirection, cast
 * to HorizontalDirection, copies it into result, and always succeeds.
 */
using GoapBrain;
using Common;
using UnityEngine;

namespace Game
{
    [Group("Game.Tile")]
    public class GetExitTilePosition : GoapAtomAction
    {
        public NamedInt horizontalDirection { get; set; }

        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            var tilePosition = GameQueries.GET_EXIT_TILE_POSITION.Execute((HorizontalDirection) horizontalDirection.Value);
            result.Value.Set(tilePosition.x, tilePosition.y);
            return GoapResult.SUCCESS;
        }
    }
}
