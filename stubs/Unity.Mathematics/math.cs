// Stand-in for Unity.Mathematics' math: the math functions the game calls.
namespace Unity.Mathematics
{
    public static class math
    {
        public static int abs(int x)
        {
            return System.Math.Abs(x);
        }
    }
}
