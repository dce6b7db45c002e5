// Stand-in for ShadowStar's raw A* graph node: a position and its outgoing links.
using System.Collections.Generic;

namespace ShadowStar.AStar
{
    public class GraphNode<T>
    {
        private readonly T position;
        internal readonly List<GraphNode<T>> neighbors = new List<GraphNode<T>>();
        internal readonly List<Link> links = new List<Link>();

        internal GraphNode(T position)
        {
            this.position = position;
        }

        public T Position => position;
    }
}
