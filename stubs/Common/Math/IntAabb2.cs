// Stand-in for the maker's Common.Math.IntAabb2: an integer axis-aligned box that grows to contain points.
namespace Common.Math
{
    public class IntAabb2
    {
        private readonly IntVector2 min = new IntVector2();
        private readonly IntVector2 max = new IntVector2();

        public IntAabb2()
        {
            Empty();
        }

        public void Empty()
        {
            min.Set(int.MaxValue, int.MaxValue);
            max.Set(int.MinValue, int.MinValue);
        }

        public bool IsEmpty => min.x > max.x || min.y > max.y;

        public void AddToContain(int x, int y)
        {
            min.Set(System.Math.Min(min.x, x), System.Math.Min(min.y, y));
            max.Set(System.Math.Max(max.x, x), System.Math.Max(max.y, y));
        }

        public void AddToContain(IntVector2 point)
        {
            AddToContain(point.x, point.y);
        }

        public void Copy(IntAabb2 other)
        {
            min.Set(other.min);
            max.Set(other.max);
        }

        public void ExpandFromTop(int amount)
        {
            max.y += amount;
        }

        public void ExpandFromBottom(int amount)
        {
            min.y -= amount;
        }

        // The live corners: callers keep them and see later changes.
        public IntVector2 Min => min;

        public IntVector2 Max => max;

        public IntVector2 Center => new IntVector2((min.x + max.x) / 2, (min.y + max.y) / 2);
    }
}
