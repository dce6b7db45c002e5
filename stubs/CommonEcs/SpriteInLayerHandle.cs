// Stand-in for the maker's CommonEcs.SpriteInLayerHandle: holds one sprite of a sprite layer while it exists.
using Unity.Entities;
using UnityEngine;

namespace CommonEcs
{
    public class SpriteInLayerHandle
    {
        private Sprite sprite;

        public SpriteInLayerHandle(Entity spriteLayerEntity)
        {
        }

        public bool Exists { get; private set; }

        public void Init(Entity spriteLayerEntity)
        {
        }

        public void Create(ref Sprite sprite, Vector3 position, Quaternion rotation, bool isStatic, float sortOrderOffset)
        {
            this.sprite = sprite;
            Exists = true;
        }

        public Sprite Pull()
        {
            return sprite;
        }

        public void Push(ref Sprite sprite)
        {
            this.sprite = sprite;
        }

        public void Destroy()
        {
            Exists = false;
        }
    }
}
