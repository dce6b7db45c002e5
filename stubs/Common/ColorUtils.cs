// Stand-in for the maker's Common.ColorUtils: named colours.
using UnityEngine;

namespace Common
{
    public static class ColorUtils
    {
        public static readonly Color WHITE = new Color(1f, 1f, 1f, 1f);
        public static readonly Color BLACK = new Color(0f, 0f, 0f, 1f);
        public static readonly Color RED = new Color(1f, 0f, 0f, 1f);
        public static readonly Color GREEN = new Color(0f, 1f, 0f, 1f);
    }
}
