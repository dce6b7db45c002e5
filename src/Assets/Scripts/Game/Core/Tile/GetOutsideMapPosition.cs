/*
 * GOAP action that stores the world position outside the map for the side given by
 * horizontalDirection, cast to HorizontalDirection, into result, and always succeeds.
 */
using GoapBrain;
using Common;

namespace Game
{
    [Group("Game.Tile")]
    public class GetOutsideMapPosition : GoapAtomAction
    {
        public NamedInt horizontalDirection { get; set; }

        [EditorHint("Selection")]
        public NamedVector3 result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            result.Value = GameQueries.GET_OUTSIDE_MAP_POSITION.Execute((HorizontalDirection)horizontalDirection.Value);
            return GoapResult.SUCCESS;
        }
    }
}
