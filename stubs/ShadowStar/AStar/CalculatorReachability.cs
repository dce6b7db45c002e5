// Stand-in for ShadowStar's default reachability: every position and step is reachable, a step weighs the calculator's cost.
namespace ShadowStar.AStar
{
    internal class CalculatorReachability<T> : Reachability<T>
    {
        private readonly HeuristicCostCalculator<T> calculator;

        public CalculatorReachability(HeuristicCostCalculator<T> calculator)
        {
            this.calculator = calculator;
        }

        public bool IsReachable(T position)
        {
            return true;
        }

        public bool IsReachable(T from, T to)
        {
            return true;
        }

        public float GetWeight(T from, T to)
        {
            return calculator.ComputeCost(from, to);
        }
    }
}
