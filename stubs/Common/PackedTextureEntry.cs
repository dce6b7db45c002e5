// Stand-in for the maker's Common.PackedTextureEntry: one sprite of an atlas (its texture, uvs and original pixel size).
using UnityEngine;

namespace Common
{
    public class PackedTextureEntry
    {
        private readonly Texture2D atlas;
        private readonly Vector2[] uvs;
        private readonly int originalWidth;
        private readonly int originalHeight;

        public PackedTextureEntry(Texture2D atlas, Vector2[] uvs, int originalWidth, int originalHeight)
        {
            this.atlas = atlas;
            this.uvs = uvs;
            this.originalWidth = originalWidth;
            this.originalHeight = originalHeight;
        }

        public Texture2D Atlas => atlas;

        public Vector2[] Uvs => uvs;

        public int OriginalWidth => originalWidth;

        public int OriginalHeight => originalHeight;
    }
}
