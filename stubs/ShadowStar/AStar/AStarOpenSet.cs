// Stand-in for ShadowStar's A* open set: a binary min-heap on F (then H), one entry per graph node.
using System.Collections.Generic;

namespace ShadowStar.AStar
{
    public class AStarOpenSet<T>
    {
        private readonly List<AStarNode<T>> heap = new List<AStarNode<T>>();
        private readonly Dictionary<GraphNode<T>, int> heapIndices = new Dictionary<GraphNode<T>, int>();

        internal int Count => heap.Count;

        public bool Contains(GraphNode<T> graphNode)
        {
            return heapIndices.ContainsKey(graphNode);
        }

        public AStarNode<T> Get(GraphNode<T> graphNode)
        {
            return heap[heapIndices[graphNode]];
        }

        // A node whose graph node is already open replaces that entry.
        public void Push(AStarNode<T> node)
        {
            if (heapIndices.TryGetValue(node.graphNode, out int i))
            {
                heap[i] = node;
                SiftDown(SiftUp(i));
                return;
            }

            heap.Add(node);
            heapIndices[node.graphNode] = heap.Count - 1;
            SiftUp(heap.Count - 1);
        }

        internal AStarNode<T> Pop()
        {
            AStarNode<T> top = heap[0];
            heapIndices.Remove(top.graphNode);

            int last = heap.Count - 1;
            if (last > 0)
            {
                Place(0, heap[last]);
            }
            heap.RemoveAt(last);
            if (last > 0)
            {
                SiftDown(0);
            }

            return top;
        }

        internal void Clear()
        {
            heap.Clear();
            heapIndices.Clear();
        }

        private int SiftUp(int i)
        {
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (!LesserThan(heap[i], heap[parent]))
                {
                    break;
                }
                Swap(i, parent);
                i = parent;
            }

            return i;
        }

        private void SiftDown(int i)
        {
            int count = heap.Count;
            while (true)
            {
                int least = i;
                int left = 2 * i + 1;
                int right = left + 1;
                if (left < count && LesserThan(heap[left], heap[least]))
                {
                    least = left;
                }
                if (right < count && LesserThan(heap[right], heap[least]))
                {
                    least = right;
                }
                if (least == i)
                {
                    return;
                }
                Swap(i, least);
                i = least;
            }
        }

        private static bool LesserThan(AStarNode<T> a, AStarNode<T> b)
        {
            return a.F < b.F || (a.F == b.F && a.H < b.H);
        }

        private void Swap(int a, int b)
        {
            AStarNode<T> nodeA = heap[a];
            Place(a, heap[b]);
            Place(b, nodeA);
        }

        private void Place(int i, AStarNode<T> node)
        {
            heap[i] = node;
            heapIndices[node.graphNode] = i;
        }
    }
}
