// Stand-in for the maker's CommonEcs.HeuristicCostCalculator: the marker interface of grid cost calculators.
namespace CommonEcs
{
    public interface HeuristicCostCalculator
    {
    }
}
