// Stand-in for ShadowStar's ShadowStar.AStar.AStarResolution<T>: one A* search (to a goal node, or to the first node a GoalIdentifier accepts).
using System.Collections.Generic;
using Common;

namespace ShadowStar.AStar
{
    public class AStarResolution<T>
    {
        private NodeHandle<T> start;
        private NodeHandle<T> goal;
        private GoalIdentifier<T> goalIdentifier;
        private HeuristicCostCalculator<T> calculator;
        private Reachability<T> reachability;

        private readonly AStarOpenSet<T> openSet = new AStarOpenSet<T>();
        private readonly HashSet<GraphNode<T>> closeSet = new HashSet<GraphNode<T>>();
        private readonly SimpleList<AStarNode<T>> allNodes = new SimpleList<AStarNode<T>>();

        private bool reached;
        private AStarNode<T> reachedNode;

        public void Init(NodeHandle<T> start, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            Init(start, goal, null, calculator, reachability);
        }

        public void Init(NodeHandle<T> start, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            Init(start, null, goalIdentifier, calculator, reachability);
        }

        private void Init(NodeHandle<T> start, NodeHandle<T> goal, GoalIdentifier<T> goalIdentifier, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            this.start = start;
            this.goal = goal;
            this.goalIdentifier = goalIdentifier;
            this.calculator = calculator;
            this.reachability = reachability ?? new CalculatorReachability<T>(calculator);
        }

        protected NodeHandle<T> Goal => goal;

        protected HeuristicCostCalculator<T> Calculator => calculator;

        protected Reachability<T> Reachability => reachability;

        protected AStarOpenSet<T> OpenSet => openSet;

        protected HashSet<GraphNode<T>> CloseSet => closeSet;

        protected SimpleList<AStarNode<T>> AllNodes => allNodes;

        public virtual void Execute()
        {
            openSet.Clear();
            closeSet.Clear();
            allNodes.Clear();
            reached = false;

            openSet.Push(CreateNode(start.RawNode, -1, 0, HeuristicCost(start.Position)));
            while (openSet.Count > 0)
            {
                AStarNode<T> current = openSet.Pop();
                if (IsGoal(current))
                {
                    reached = true;
                    reachedNode = current;
                    return;
                }

                ProcessNode(ref current, goal, calculator, reachability);
                closeSet.Add(current.graphNode);
            }
        }

        public void Execute(AStarPath<T> path)
        {
            path.Clear();
            Execute();
            if (!reached)
            {
                return;
            }

            ConstructPath(reachedNode, path);
            path.Reverse();
            path.Reachable = true;
        }

        protected virtual void ProcessNode(ref AStarNode<T> current, NodeHandle<T> goal, HeuristicCostCalculator<T> calculator, Reachability<T> reachability)
        {
            GraphNode<T> graphNode = current.graphNode;
            for (int i = 0; i < graphNode.neighbors.Count; ++i)
            {
                GraphNode<T> neighbor = graphNode.neighbors[i];
                if (closeSet.Contains(neighbor) || !graphNode.links[i].IsReachable())
                {
                    continue;
                }

                if (!reachability.IsReachable(neighbor.Position) || !reachability.IsReachable(current.Position, neighbor.Position))
                {
                    continue;
                }

                float graphCost = current.G + reachability.GetWeight(current.Position, neighbor.Position);
                if (openSet.Contains(neighbor) && openSet.Get(neighbor).G <= graphCost)
                {
                    continue;
                }

                openSet.Push(CreateNode(neighbor, current.index, graphCost, HeuristicCost(neighbor.Position)));
            }
        }

        // Adds the positions from the node back to the start (start excluded); Execute(path) then reverses them.
        protected virtual void ConstructPath(in AStarNode<T> node, AStarPath<T> path)
        {
            AStarNode<T> traversingNode = node;
            while (!traversingNode.IsStartNode())
            {
                path.Add(traversingNode.Position);
                traversingNode = allNodes[traversingNode.parent];
            }
        }

        protected AStarNode<T> CreateNode(GraphNode<T> graphNode, int parent, float graphCost, float heuristicCost)
        {
            AStarNode<T> node = new AStarNode<T>(graphNode, allNodes.Count, parent, graphCost, heuristicCost);
            allNodes.Add(node);
            return node;
        }

        private bool IsGoal(in AStarNode<T> node)
        {
            if (goalIdentifier != null)
            {
                return goalIdentifier.IsGoal(node.Position);
            }

            return node.graphNode == goal.RawNode;
        }

        // A goal-identifier search has no goal position to aim at, so it widens evenly (H = 0).
        private float HeuristicCost(T position)
        {
            return goal == null ? 0 : calculator.ComputeCost(position, goal.Position);
        }
    }
}
