// Stand-in for the maker's Common.Math.IntVector2: a mutable integer 2D vector, equal by value.
using Unity.Mathematics;

namespace Common.Math
{
    public class IntVector2
    {
        public int x;
        public int y;

        public IntVector2()
        {
        }

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public void Set(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public void Set(IntVector2 other)
        {
            Set(other.x, other.y);
        }

        public int2 AsInt2()
        {
            return new int2(x, y);
        }

        public override bool Equals(object obj)
        {
            return obj is IntVector2 other && x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(x, y);
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a is null || b is null)
            {
                return false;
            }

            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
