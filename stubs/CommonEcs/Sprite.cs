// Stand-in for the maker's CommonEcs.Sprite: plain sprite data (size, pivot, uv, colour, order) kept as given.
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace CommonEcs
{
    public struct Sprite : IComponentData
    {
        public Entity spriteLayerEntity;
        public float width;
        public float height;
        public float2 pivot;
        public float2 uvOffset;
        public float2 uvSize;
        public Color color;

        public int LayerOrder { get; set; }

        public float RenderOrder { get; set; }

        public void Init(Entity spriteLayerEntity, float width, float height, float2 pivot)
        {
            this.spriteLayerEntity = spriteLayerEntity;
            this.width = width;
            this.height = height;
            this.pivot = pivot;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }

        public void SetUv(float2 offset, float2 size)
        {
            uvOffset = offset;
            uvSize = size;
        }
    }
}
