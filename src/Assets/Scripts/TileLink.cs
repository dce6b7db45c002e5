using System;
using Common.Math;
using ShadowStar.AStar;

namespace Game
{
    /// <summary>
    /// Every link counts as reachable, and its cost depends only on whether the step is straight or
    /// diagonal.
    /// </summary>
    class TileLink : ShadowStar.AStar.Link
    {
        private readonly Tile start;

        private readonly Tile destination;

        private readonly float distance;

        private IntVector2 tilePos = new IntVector2();

        public TileLink(Tile start, Tile destination)
        {
            this.start = start;
            this.destination = destination;
            
            var destinationCell = destination.Cell;
            var startCell = start.Cell;
            // Only whether dx or dy is zero matters. From (2,3), a link to (3,4) costs 14 and a
            // link to (2,4) costs 10.
            var dx = Math.Abs(destinationCell.x - startCell.x);
            var dy = Math.Abs(destinationCell.y - startCell.y);
            // Travel up, down, left or right costs 10,
            // travel diagonally costs 14.
            if (dx == 0 || dy == 0) distance = 10;
            else distance = 14;
        }


        /// <summary>
        /// What is the cost to move from the from node to the to node?
        /// </summary>
        public float GetDistance()
        {
            return distance;
        }

        public bool IsReachable()
        {
            return true;
        }
    }
}
