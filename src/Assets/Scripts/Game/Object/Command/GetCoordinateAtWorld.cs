/*
 * GOAP atomic action that turns a world position variable into the grid coordinate of the tile
 * under it, failing when no tile is found there.
 */
using GoapBrain;
using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
    [Group("Game.Common")]
    public class GetCoordinateAtWorld : GoapAtomAction
    {
        /// <summary>
        /// Input world position, read from the named variable.
        /// </summary>
        public NamedVector3 worldPosition { get; set; }

        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }
        
        /// <summary>
        /// Finishes within Start. When no tile resolves, it returns FAIL and leaves result
        /// unchanged; otherwise it writes the tile's grid position.
        /// </summary>
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            Tile tile = TileUtils.ResolveTile(worldPosition.Value);

            if (tile == null)
            {
                return GoapResult.FAIL;
            }

            result.Value = tile.Position;
            
            return GoapResult.SUCCESS;
        }
    }
}
