// Stand-in for the maker's CommonEcs.HeuristicCostCalculator: the estimated cost between two grid positions.
using Unity.Mathematics;

namespace CommonEcs
{
    public interface HeuristicCostCalculator
    {
        float ComputeCost(int2 start, int2 goal);
    }
}
