// Stand-in for the RTree library's RTree.RTree<T>: a 2D spatial index of items by rectangle, on NuGet's RBush.
using System.Collections.Generic;
using Common;
using RBush;

namespace RTree
{
    public class RTree<T>
    {
        private readonly RBush<RTreeEntry<T>> tree;

        // RBush keeps its own minimum node fill (40% of the maximum), so minNodeEntries is not needed.
        public RTree(int maxNodeEntries, int minNodeEntries)
        {
            tree = new RBush<RTreeEntry<T>>(maxNodeEntries);
        }

        public void Add(Rectangle rectangle, T item)
        {
            tree.Insert(new RTreeEntry<T>(rectangle.envelope, item));
        }

        public bool Delete(Rectangle rectangle, T item)
        {
            return tree.Delete(new RTreeEntry<T>(rectangle.envelope, item));
        }

        // Items whose rectangle touches or overlaps the given one.
        public void Intersects(Rectangle rectangle, SimpleList<T> result)
        {
            foreach (RTreeEntry<T> entry in tree.Search(rectangle.envelope))
            {
                result.Add(entry.item);
            }
        }

        // Items whose rectangle lies wholly inside the given one.
        public void Contains(Rectangle rectangle, SimpleList<T> result)
        {
            foreach (RTreeEntry<T> entry in tree.Search(rectangle.envelope))
            {
                if (rectangle.envelope.Contains(entry.Envelope))
                {
                    result.Add(entry.item);
                }
            }
        }

        // Items whose rectangle is within maxDistance of (x, y), nearest first.
        public void Nearest(float x, float y, float maxDistance, SimpleList<T> result)
        {
            IReadOnlyList<RTreeEntry<T>> entries = tree.Knn(tree.Count, x, y, maxDistance);
            for (int i = 0; i < entries.Count; ++i)
            {
                result.Add(entries[i].item);
            }
        }
    }
}
