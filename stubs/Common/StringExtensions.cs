// Stand-in for the maker's Common.StringExtensions: ordinal string comparison.
namespace Common
{
    public static class StringExtensions
    {
        public static bool EqualsFast(this string self, string other)
        {
            return string.Equals(self, other, System.StringComparison.Ordinal);
        }
    }
}
