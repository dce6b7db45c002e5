// Stand-in for the maker's CommonEcs.PackedSpriteWrapper: a component holding a packed-atlas sprite's id and look as given.
using Unity.Entities;
using UnityEngine;

namespace CommonEcs
{
    public class PackedSpriteWrapper : MonoBehaviour
    {
        public Color Color { get; set; }

        public Vector2 Pivot { get; set; }

        public float RenderOrder { get; set; }

        public string SpriteId { get; private set; }

        public string SortingLayerName { get; private set; }

        public Entity SpriteLayerEntity { get; private set; }

        public bool SpriteEntityExists { get; private set; }

        public void InitHandle(Entity spriteLayerEntity)
        {
            SpriteLayerEntity = spriteLayerEntity;
        }

        public void Prepare(string spriteId)
        {
            SpriteId = spriteId;
        }

        public void SetSprite(string spriteId)
        {
            SpriteId = spriteId;
        }

        public void SetSortingLayer(string sortingLayerName)
        {
            SortingLayerName = sortingLayerName;
        }

        public void CreateSpriteEntity(Vector3 position, Quaternion rotation, bool isStatic)
        {
            SpriteEntityExists = true;
        }

        public void DestroySpriteEntity()
        {
            SpriteEntityExists = false;
        }
    }
}
