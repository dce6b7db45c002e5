// Stand-in for ShadowStar's ShadowStar.AStar.NodeHandle<T>: the caller's handle on a graph node.
namespace ShadowStar.AStar
{
    public class NodeHandle<T>
    {
        private readonly GraphNode<T> rawNode;

        internal NodeHandle(GraphNode<T> rawNode)
        {
            this.rawNode = rawNode;
        }

        public GraphNode<T> RawNode => rawNode;

        public T Position => rawNode.Position;

        public void AddPath(NodeHandle<T> destination, Link link)
        {
            rawNode.neighbors.Add(destination.rawNode);
            rawNode.links.Add(link);
        }
    }
}
