// Stand-in for ShadowStar's ShadowStar.AStar.HeuristicCostCalculator<T>: estimated cost between two positions.
namespace ShadowStar.AStar
{
    public interface HeuristicCostCalculator<T>
    {
        float ComputeCost(T start, T goal);
    }
}
