/*
 * Estimates grid path cost as octile distance, with diagonal steps costing 14 and straight steps
 * 10.
 */
using CommonEcs;
using Unity.Mathematics;

namespace Game {
    public struct TileAsStructHeuristicCalculator: HeuristicCostCalculator {
        public float ComputeCost(int2 start, int2 goal) {
            var dx = math.abs(start.x - goal.x);
            var dy = math.abs(start.y - goal.y);
            // For example, (0,0) to (3,1) gives 14*1 + 10*2 = 34.
            return dx > dy ? 14 * dy + 10 * (dx - dy) : 14 * dx + 10 * (dy - dx);
        }
    }
}
