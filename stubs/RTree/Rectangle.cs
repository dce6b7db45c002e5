// Stand-in for the RTree library's RTree.Rectangle: an axis-aligned 2D box, given by two corners in any order.
using System;
using RBush;

namespace RTree
{
    public class Rectangle
    {
        internal readonly Envelope envelope;

        public Rectangle(float x1, float y1, float x2, float y2)
        {
            envelope = new Envelope(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
        }
    }
}
