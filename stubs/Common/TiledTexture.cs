// Stand-in for the maker's Common.TiledTexture: a texture and the uvs of its named tiles, registered by the host.
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class TiledTexture
    {
        private readonly Texture2D texture;
        private readonly Dictionary<string, Vector2[]> uvsById = new Dictionary<string, Vector2[]>();
        private readonly List<Vector2[]> allUvs = new List<Vector2[]>();

        public TiledTexture(Texture2D texture)
        {
            this.texture = texture;
        }

        public void AddUvs(string spriteId, Vector2[] uvs)
        {
            uvsById[spriteId] = uvs;
            allUvs.Add(uvs);
        }

        public Texture2D Texture => texture;

        public Vector2[] GetUvs(string spriteId)
        {
            return uvsById[spriteId];
        }

        public Vector2[] GetRandomUvs()
        {
            return allUvs[Random.Range(0, allUvs.Count)];
        }
    }
}
