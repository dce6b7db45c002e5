// Stand-in for the maker's CommonEcs.SpriteInLayerHandle: holds one sprite of a sprite layer and where it was placed.
using Unity.Entities;
using UnityEngine;

namespace CommonEcs
{
    public class SpriteInLayerHandle
    {
        private Sprite sprite;

        public SpriteInLayerHandle(Entity spriteLayerEntity)
        {
            SpriteLayerEntity = spriteLayerEntity;
        }

        public Entity SpriteLayerEntity { get; private set; }

        public bool Exists { get; private set; }

        public Vector3 Position { get; private set; }

        public Quaternion Rotation { get; private set; }

        public bool IsStatic { get; private set; }

        public float SortOrderOffset { get; private set; }

        public void Init(Entity spriteLayerEntity)
        {
            SpriteLayerEntity = spriteLayerEntity;
        }

        public void Create(ref Sprite sprite, Vector3 position, Quaternion rotation, bool isStatic, float sortOrderOffset)
        {
            this.sprite = sprite;
            Position = position;
            Rotation = rotation;
            IsStatic = isStatic;
            SortOrderOffset = sortOrderOffset;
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
