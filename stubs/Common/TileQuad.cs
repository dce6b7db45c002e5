// Stand-in for the maker's Common.TileQuad: a textured quad that keeps its size, material, uvs, colour and sorting layer.
using UnityEngine;

namespace Common
{
    public class TileQuad : MonoBehaviour
    {
        private Mesh mesh;
        private Material material;
        private Vector2[] uvs;
        private Color color = ColorUtils.WHITE;
        private string sortingLayerName;
        private float width;
        private float height;

        public void CreateMesh(float width, float height)
        {
            this.width = width;
            this.height = height;
            mesh = new Mesh();
        }

        public void SetMaterial(Material material)
        {
            this.material = material;
        }

        public void SetUvs(Vector2[] uvs)
        {
            this.uvs = uvs;
        }

        public void SetSortingLayer(string sortingLayerName)
        {
            this.sortingLayerName = sortingLayerName;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public Mesh Mesh => mesh;

        public Material Material => material;

        public Vector2[] Uvs => uvs;

        public string SortingLayerName => sortingLayerName;

        public float Width => width;

        public float Height => height;
    }
}
