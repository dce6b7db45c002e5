// Stand-in for the maker's Common.MaterialPool: one shared material per texture and material kind.
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public static class MaterialPool
    {
        private static readonly Dictionary<(Texture2D, string), Material> MATERIALS = new Dictionary<(Texture2D, string), Material>();

        public static Material RequestMaterial(Texture2D texture, string kind)
        {
            if (!MATERIALS.TryGetValue((texture, kind), out Material material))
            {
                material = new Material();
                material.name = kind;
                material.mainTexture = texture;
                MATERIALS[(texture, kind)] = material;
            }

            return material;
        }
    }
}
