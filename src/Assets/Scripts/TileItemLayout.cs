/*
 * Holds a width-by-height grid of flag ints in one flat array that Unity serializes, with cell (x,
 * y) at index y * width + x. ResolveIndex bounds-checks every cell access. Callers size the
 * layout, read and write cells by offset, test bits with ContainsFlag or the static helpers, or
 * visit all cells with TraverseValues.
 */
using System;
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The cells of a placeable item, each an int of flags. (x, y) is the offset from the item's
    /// minimum tile, y pointing up. Layout and tile flags are one bit set.
    /// </summary>
    [Serializable]
    public class TileItemLayout
    {
        /// <summary>
        /// Several bits can be ORed into one cell: OCCUPIED | PHYSICAL_BLOCKER gives 40.
        /// </summary>
        public const int IMAGE = 1;
        public const int CHARACTER_SLOT = 2;
        public const int STUDENT_BLOCKER = 4;
        public const int PHYSICAL_BLOCKER = 8;
        public const int NO_FLOOR = 16;
        public const int OCCUPIED = 32;
        public const int SLOT_01 = 512;
        public const int SLOT_02 = 1024;
        public const int ORIENTATION_DOWN = 4096;
        public const int ORIENTATION_UP = 8192;
        public const int ORIENTATION_LEFT = 16384;
        public const int ORIENTATION_RIGHT = 32768;

        /// <summary>
        /// The four orientation bits together: 4096 | 8192 | 16384 | 32768 = 61440.
        /// </summary>
        private const int ALL_ORIENTATIONS = ORIENTATION_DOWN | ORIENTATION_UP | ORIENTATION_LEFT | ORIENTATION_RIGHT;

        public delegate void TraversalDelegate(int x, int y, int value);

        [SerializeField]
        private int width;

        [SerializeField]
        private int height;

        /// <summary>
        /// Starts as an empty array, so a default-constructed layout is 0x0 and still valid.
        /// </summary>
        [SerializeField]
        private int[] flags = new int[0];

        public TileItemLayout()
        {
        }

        public TileItemLayout(int width, int height)
        {
            Resize(width, height);
        }

        /// <summary>
        /// Sets the size. All cells become 0.
        /// </summary>
        public void Resize(int width, int height)
        {
            Assertion.Assert(width >= 0 && height >= 0);
            this.width = width;
            this.height = height;
            // The array is reused when the cell count stays the same, as when 2x3 becomes 3x2 (six
            // cells each). It is cleared anyway, so no old value ends up at a moved position.
            if (flags.Length == width * height)
            {
                Array.Clear(flags, 0, flags.Length);
            }
            else
            {
                flags = new int[width * height];
            }
        }

        public int Width => width;

        public int Height => height;

        public int GetFlagValue(int x, int y)
        {
            return flags[ResolveIndex(x, y)];
        }

        public void SetFlagValue(int x, int y, int value)
        {
            flags[ResolveIndex(x, y)] = value;
        }

        public bool ContainsFlag(int x, int y, int flag)
        {
            // The test passes if any bit of flag is set, not all of them: ContainsFlag(x, y, 40)
            // is true for a cell holding 8.
            return (GetFlagValue(x, y) & flag) > 0;
        }

        public void TraverseValues(TraversalDelegate traversal)
        {
            // Visits cells with x in the outer loop and y in the inner one, i.e. column by column,
            // which is not the flat array's order.
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    traversal(x, y, GetFlagValue(x, y));
                }
            }
        }

        private int ResolveIndex(int x, int y)
        {
            // An out-of-range coordinate fails here instead of reaching another row. With width 3,
            // (3, 0) would otherwise map to index 3, which is cell (0, 1).
            Assertion.Assert(x >= 0 && x < width && y >= 0 && y < height, "Outside the layout: " + x + ", " + y);
            return y * width + x;
        }

        public static bool ContainsOccupyItem(int flagValue)
        {
            return (flagValue & OCCUPIED) > 0;
        }

        public static bool HasOrientation(int flagValue)
        {
            // True when any one of the four orientation bits is set.
            return (flagValue & ALL_ORIENTATIONS) > 0;
        }
    }
}
