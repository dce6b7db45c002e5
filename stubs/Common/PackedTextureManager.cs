// Stand-in for the maker's Common.PackedTextureManager: the atlas entries by sprite id, registered by the host.
using System.Collections.Generic;

namespace Common
{
    public static class PackedTextureManager
    {
        private static readonly Dictionary<string, PackedTextureEntry> ENTRIES = new Dictionary<string, PackedTextureEntry>();

        public static void Add(string spriteId, PackedTextureEntry entry)
        {
            ENTRIES[spriteId] = entry;
        }

        public static PackedTextureEntry GetPackedTextureEntry(string spriteId)
        {
            ENTRIES.TryGetValue(spriteId, out PackedTextureEntry entry);
            return entry;
        }
    }
}
