/*
 * Estimates path cost between two tiles as octile distance scaled by ten, through one shared
 * instance: straight steps cost 10 and diagonal steps 14. For dx = 5 and dy = 2 that gives 14 * 2
 * + 10 * 3 = 58.
 */
using ShadowStar.AStar;
using UnityEngine;

namespace Game {
    public class TileHeuristicCostCalculator : HeuristicCostCalculator<Tile> {
        private static readonly TileHeuristicCostCalculator ONLY_INSTANCE = new TileHeuristicCostCalculator();

        private TileHeuristicCostCalculator() {
        }

        public float ComputeCost(Tile start, Tile goal) {
            var startCell = start.Cell;
            var goalCell = goal.Cell;
            var dx = Mathf.Abs(startCell.x - goalCell.x);
            var dy = Mathf.Abs(startCell.y - goalCell.y);
            return dx > dy ? 14 * dy + 10 * (dx - dy) : 14 * dx + 10 * (dy - dx);
        }

        public static TileHeuristicCostCalculator GetInstance() {
            return ONLY_INSTANCE;
        }
    }
}
