/*
 * A closed set of four facings, each with an index, a text id, a sprite property name and a layout
 * bit. The constructor is private, so DOWN, UP, LEFT and RIGHT are the only instances, and
 * reference equality (==) compares them correctly. Convert maps text ids back to instances.
 * ResolveRotatedLayout derives the layout of an item as placed in a given facing.
 */
using System.Collections.Generic;
using Common;

namespace Game
{
    public class ObjectOrientation
    {
        public static readonly ObjectOrientation DOWN = new ObjectOrientation(0, "Down", "DownSprite", TileItemLayout.ORIENTATION_DOWN);
        public static readonly ObjectOrientation UP = new ObjectOrientation(1, "Up", "UpSprite", TileItemLayout.ORIENTATION_UP);
        public static readonly ObjectOrientation LEFT = new ObjectOrientation(2, "Left", "LeftSprite", TileItemLayout.ORIENTATION_LEFT);
        public static readonly ObjectOrientation RIGHT = new ObjectOrientation(3, "Right", "RightSprite", TileItemLayout.ORIENTATION_RIGHT);

        /// <summary>
        /// ALL is in index order, so ALL[o.Index] is o for each facing.
        /// </summary>
        public static readonly ObjectOrientation[] ALL = { DOWN, UP, LEFT, RIGHT };

        /// <summary>
        /// Declared after the four instances because static fields initialise in textual order;
        /// placed earlier, DOWN.TextId would be read while DOWN is still null.
        /// </summary>
        private static readonly Dictionary<string, ObjectOrientation> TEXT_MAP = new Dictionary<string, ObjectOrientation>()
        {
            { DOWN.TextId, DOWN },
            { UP.TextId, UP },
            { LEFT.TextId, LEFT },
            { RIGHT.TextId, RIGHT },
        };

        private readonly int index;
        private readonly string textId;
        private readonly string spriteParameterName;
        private readonly int bitFlag;

        private ObjectOrientation(int index, string textId, string spriteParameterName, int bitFlag)
        {
            this.index = index;
            this.textId = textId;
            this.spriteParameterName = spriteParameterName;
            this.bitFlag = bitFlag;
        }

        public int Index => index;

        public string TextId => textId;

        public string SpriteParameterName => spriteParameterName;

        public int BitFlag => bitFlag;

        public static ObjectOrientation Convert(string textId)
        {
            // An unknown text id throws KeyNotFoundException. Matching is case-sensitive, so
            // "down" fails.
            return TEXT_MAP[textId];
        }

        /// <summary>
        /// Writes the layout of the item as placed with the orientation into result. The data's
        /// layout is the one facing DOWN. LEFT turns it a quarter clockwise and RIGHT a quarter
        /// counterclockwise (so a 2x1 layout becomes 1x2); UP turns it half round. This is
        /// how CharacterSlotEntry turns the orientation of a slot. The cell values are kept as
        /// they are.
        /// </summary>
        public static void ResolveRotatedLayout(ObjectOrientation orientation, TileItemStaticData data, TileItemLayout result)
        {
            Assertion.AssertNotNull(orientation);
            Assertion.AssertNotNull(data);

            TileItemLayout layout = data.Layout;
            int width = layout.Width;
            int height = layout.Height;

            bool turned = orientation == LEFT || orientation == RIGHT;
            // Quarter turns swap the sides: a 3x2 layout facing LEFT or RIGHT becomes 2x3. Resize
            // also zeroes the result, so a reused result keeps nothing from earlier calls.
            result.Resize(turned ? height : width, turned ? width : height);

            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    int value = layout.GetFlagValue(x, y);
                    if (orientation == UP)
                    {
                        // For a 3x2 layout, cell (0, 0) moves to (2, 1).
                        result.SetFlagValue(width - 1 - x, height - 1 - y, value);
                    }
                    else if (orientation == LEFT)
                    {
                        // For a 3x2 layout, cell (0, 0) moves to (0, 2) in the 2x3 result.
                        result.SetFlagValue(y, width - 1 - x, value);
                    }
                    else if (orientation == RIGHT)
                    {
                        // For a 3x2 layout, cell (0, 0) moves to (1, 0) in the 2x3 result.
                        result.SetFlagValue(height - 1 - y, x, value);
                    }
                    else
                    {
                        // DOWN, and any other instance, copies cells unchanged.
                        result.SetFlagValue(x, y, value);
                    }
                }
            }
        }
    }
}
