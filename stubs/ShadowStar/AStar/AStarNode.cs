// Stand-in for ShadowStar's ShadowStar.AStar.AStarNode<T>: one search record (graph node, parent record, costs).
namespace ShadowStar.AStar
{
    public readonly struct AStarNode<T>
    {
        public readonly GraphNode<T> graphNode;
        public readonly int index;
        public readonly int parent;

        internal AStarNode(GraphNode<T> graphNode, int index, int parent, float g, float h)
        {
            this.graphNode = graphNode;
            this.index = index;
            this.parent = parent;
            G = g;
            H = h;
        }

        public float G { get; }

        internal float H { get; }

        internal float F => G + H;

        public T Position => graphNode.Position;

        public bool IsStartNode()
        {
            return parent < 0;
        }
    }
}
