// Stand-in for the maker's Common.TiledTexturePool: the tiled textures by id, registered by the host.
using System.Collections.Generic;

namespace Common
{
    public static class TiledTexturePool
    {
        private static readonly Dictionary<string, TiledTexture> TEXTURES = new Dictionary<string, TiledTexture>();

        public static void Add(string id, TiledTexture tiledTexture)
        {
            TEXTURES[id] = tiledTexture;
        }

        public static TiledTexture GetTiledTexture(string id)
        {
            TEXTURES.TryGetValue(id, out TiledTexture tiledTexture);
            return tiledTexture;
        }
    }
}
