// Stand-in for ShadowStar's ShadowStar.AStar.AStar<T>: makes graph nodes and runs goal-identifier searches over them.
namespace ShadowStar.AStar
{
    public class AStar<T>
    {
        private readonly AStarResolution<T> resolution = new AStarResolution<T>();

        public NodeHandle<T> Add(T position)
        {
            return new NodeHandle<T>(new GraphNode<T>(position));
        }

        public void ResolvePath(AStarPath<T> path, NodeHandle<T> start, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            resolution.Init(start, goalIdentifier, calculator, reachability);
            resolution.Execute(path);
        }
    }
}
