// Stand-in for the RTree library's leaf entry: an item and its rectangle, as RBush stores it (equal when both are).
using System.Collections.Generic;
using RBush;

namespace RTree
{
    internal class RTreeEntry<T> : ISpatialData
    {
        private readonly Envelope envelope;
        internal readonly T item;

        public RTreeEntry(Envelope envelope, T item)
        {
            this.envelope = envelope;
            this.item = item;
        }

        public ref readonly Envelope Envelope => ref envelope;

        public override bool Equals(object obj)
        {
            return obj is RTreeEntry<T> other && envelope == other.envelope && EqualityComparer<T>.Default.Equals(item, other.item);
        }

        public override int GetHashCode()
        {
            return envelope.GetHashCode();
        }
    }
}
