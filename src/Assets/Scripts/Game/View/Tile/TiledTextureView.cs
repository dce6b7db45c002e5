/*
 * Draws a tile item as one ECS sprite cut from a tiled texture. Init binds a SpriteInLayerHandle
 * to the entity of the item's sorting layer and fills a local Sprite struct. The struct gets its
 * size from pixels per unit, its UVs from the tiled texture (random or by sprite id), its layer
 * order and its alpha. Init then prepares the transform and creates the entity through the handle.
 * Hide and Show pull the entity's sprite, change its alpha and push it back. Recycle and
 * DestroyHandle destroy the entity through the handle.
 */
using CommonEcs;
using UnityEngine;
using Unity.Entities;
using Unity.Mathematics;
using Common;
using Sprite = CommonEcs.Sprite;

namespace Game
{
    public class TiledTextureView : TileItemView
    {
        /// <summary>
        /// When set, this id overrides the orientation-based sprite lookup.
        /// </summary>
        [SerializeField] private string tiledSpriteId;
        
        [SerializeField] private Transform viewTransform;
        [SerializeField] private bool useRandomSprites;
        [SerializeField] private bool randomRotation;
        /// <summary>
        /// With the defaults, a 128 pixel sprite at 768 pixels per unit is 128 / 768, about 0.167
        /// world units per side.
        /// </summary>
        [SerializeField] private int pixelsPerUnit = 768;
        [SerializeField] private int spriteWidth = 128;
        [SerializeField] private int spriteHeight = 128;
        [SerializeField] private float sortOrderOffset;

        /// <summary>
        /// Built locally in PrepareSprite and copied into the entity on Create; later changes go
        /// through Pull and Push.
        /// </summary>
        private Sprite sprite;
        /// <summary>
        /// Created on the first Init and reused on later inits.
        /// </summary>
        private SpriteInLayerHandle spriteHandle;

        public override void Init(TileItem tileItem, string tileLayer)
        {
            base.Init(tileItem, tileLayer);
            
            Entity spriteLayerEntity = GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity(tileItem.Data.SortingLayerName));

            InitHandle(spriteLayerEntity);
            
            // No entity may remain from an earlier use; Recycle is expected to have destroyed it.
            Assertion.Assert(!spriteHandle.Exists);
            
            PrepareSprite(tileItem);

            Assertion.AssertNotNull(viewTransform);

            // Random tile offset is disabled here, and only random rotation is configurable.
            PrepareTransform(tileItem, transform, viewTransform, false, randomRotation);
            
            spriteHandle.Create(ref sprite, viewTransform.position, viewTransform.rotation, gameObject.isStatic, sortOrderOffset);
        }
        
        private void PrepareSprite(TileItem tileItem)
        {
            float unit = 1f / pixelsPerUnit;
            
            float width = spriteWidth * unit;
            float height = spriteHeight * unit;

            // Sprite is centered on its pivot (0.5, 0.5) and starts with no owner entity.
            sprite.Init(Entity.Null, width, height, new float2(0.5f, 0.5f));
            PrepareUv(tileItem);

            sprite.LayerOrder = SortingLayer.GetLayerValueFromName(tileItem.Data.SortingLayerName);

            Color color = ColorUtils.WHITE;
            color.a = tileItem.Data.Alpha;
            
            sprite.SetColor(color);
            sprite.RenderOrder = 0f;
        }

        /// <summary>
        /// Creates the handle once and rebinds it to the current layer entity on every Init.
        /// </summary>
        private void InitHandle(Entity spriteLayerEntity)
        {
            if (spriteHandle == null)
            {
                spriteHandle = new SpriteInLayerHandle(spriteLayerEntity);
            }

            spriteHandle.Init(spriteLayerEntity);
        }

        private void PrepareUv(TileItem tileItem)
        {
            string tiledTextureId = tileItem.Data.GetProperty("TiledTextureId");
            
            Assertion.AssertNotEmpty(tiledTextureId);

            TiledTexture tiledTexture = TiledTexturePool.GetTiledTexture(tiledTextureId);
            Assertion.AssertNotNull(tiledTexture);
            
            // Random sprites skip ResolveSpriteId, so the mirroring scale is not set on that path.
            SetSpriteUv(useRandomSprites ? tiledTexture.GetRandomUvs() : tiledTexture.GetUvs(ResolveSpriteId(tileItem)));
        }
        
        /// <summary>
        /// A configured tiledSpriteId wins and leaves the scale untouched. Otherwise RIGHT without
        /// its own sprite reuses LEFT mirrored by x scale -1, and an empty id falls back to the
        /// DOWN sprite.
        /// </summary>
        private string ResolveSpriteId(TileItem tileItem)
        {
            if (!string.IsNullOrEmpty(tiledSpriteId))
            {
                return tiledSpriteId;
            }
            
            string spriteId = tileItem.Data.GetProperty(tileItem.Orientation.SpriteParameterName);

            if (string.IsNullOrEmpty(spriteId) && tileItem.Orientation == ObjectOrientation.RIGHT)
            {
                spriteId = tileItem.Data.GetProperty(ObjectOrientation.LEFT.SpriteParameterName);

                Assertion.AssertNotEmpty(spriteId);
                viewTransform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                viewTransform.localScale = new Vector3(1f, 1f, 1f);
            }

            if (string.IsNullOrEmpty(spriteId))
            {
                spriteId = tileItem.Data.GetProperty(ObjectOrientation.DOWN.SpriteParameterName);
            }

            return spriteId;
        }

        /// <summary>
        /// Reads uvs[0] as the offset and uvs[3] - uvs[0] as the size, so at least four entries are
        /// needed. Example: (0.25, 0.5) and (0.5, 0.75) give offset (0.25, 0.5) and size (0.25,
        /// 0.25).
        /// </summary>
        private void SetSpriteUv(Vector2[] uvs)
        {
            float2 offset = new float2(uvs[0].x, uvs[0].y);

            Vector2 uvSize = uvs[3] - uvs[0];
            float2 size = new float2(uvSize.x, uvSize.y);

            sprite.SetUv(offset, size);
        }

        public override void Recycle()
        {
            spriteHandle?.Destroy();
            base.Recycle();
        }
        
        /// <summary>
        /// Hides by setting alpha to 0 while keeping the entity; the handle must already exist.
        /// </summary>
        public void Hide()
        {
            Sprite instance = spriteHandle.Pull();
            Color color = instance.color;
            color.a = 0f;
            instance.SetColor(color);
            spriteHandle.Push(ref instance);
        }

        /// <summary>
        /// Sets alpha to 1 regardless of the item's configured alpha.
        /// </summary>
        public void Show()
        {
            Sprite instance = spriteHandle.Pull();
            Color color = instance.color;
            color.a = 1f;
            instance.SetColor(color);
            spriteHandle.Push(ref instance);
        }
        
        /// <summary>
        /// Null-safe, so it can be called before Init.
        /// </summary>
        public void DestroyHandle()
        {
            spriteHandle?.Destroy();
        }
    }
}
