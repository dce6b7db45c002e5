// Stand-in for the maker's Common.PackedSprite: dresses the TileQuad beside it with an atlas sprite.
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class PackedSprite : MonoBehaviour
    {
        [SerializeField] private string spriteId;
        [SerializeField] private float width = 1f;
        [SerializeField] private float height = 1f;

        private bool quadCreated;

        public void Prepare()
        {
            PackedTextureEntry entry = PackedTextureManager.GetPackedTextureEntry(spriteId);
            if (entry == null)
            {
                throw new KeyNotFoundException("No packed texture entry for sprite " + spriteId);
            }

            TileQuad quad = GetComponent<TileQuad>();
            quad.CreateMesh(width, height);
            quad.SetMaterial(MaterialPool.RequestMaterial(entry.Atlas, "RequestMaterial"));
            quad.SetUvs(entry.Uvs);

            quadCreated = true;
        }

        public bool QuadCreated => quadCreated;
    }
}
