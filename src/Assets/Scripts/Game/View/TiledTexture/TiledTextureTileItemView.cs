/*
 * Marked obsolete subclass of ObjectTileItemView that draws a one-tile quad from a tiled texture
 * instead of a packed atlas entry. It overrides ViewObject, so base Init positions the quad
 * itself. It also replaces PrepareView entirely: the quad gets either random UVs or the UVs of the
 * orientation's sprite id, mirrored by negative x scale for RIGHT items that fall back to LEFT.
 * Colour comes from the item's alpha.
 */
using System;
using CommonEcs;
using Common;
using UnityEngine;

namespace Game
{
    [Obsolete]    
    internal class TiledTextureTileItemView : ObjectTileItemView
    {
        [SerializeField] private bool useRandomSprites;

        private TiledTexture tiledTexture;

        /// <summary>
        /// Base Init positions and depth-sorts the quad's own GameObject.
        /// </summary>
        protected override GameObject ViewObject => QuadGameObject;

        /// <summary>
        /// Replaces the base preparation, so CreateQuad and the base SetSprite are not used here.
        /// </summary>
        protected override void PrepareView(TileItem tileItem, string tileLayer)
        {
            string tiledTextureId = tileItem.Data.GetProperty("TiledTextureId");
            
            Assertion.AssertNotEmpty(tiledTextureId);

            tiledTexture = TiledTexturePool.GetTiledTexture(tiledTextureId);
            
            Assertion.AssertNotNull(tiledTexture);

            TileGrid grid = TileUtils.ResolveTileGrid();
            TileQuad quad = Quad;

            if (useRandomSprites)
            {
                // Mesh is always one tile, whatever the texture size.
                quad.CreateMesh(grid.TileWorldWidth, grid.TileWorldHeight);
                quad.SetMaterial(MaterialPool.RequestMaterial(tiledTexture.Texture, "RequestMaterial"));
                // Sorting layer comes from the tileLayer argument rather than the item data.
                quad.SetSortingLayer(tileLayer);

                quad.SetUvs(tiledTexture.GetRandomUvs());
            }
            else
            {
                // RIGHT without its own sprite reuses LEFT, mirrored by x scale -1; an empty id
                // falls back to the DOWN sprite.
                string spriteId = tileItem.Data.GetProperty(tileItem.Orientation.SpriteParameterName);

                if (string.IsNullOrEmpty(spriteId) && tileItem.Orientation == ObjectOrientation.RIGHT)
                {
                    spriteId = tileItem.Data.GetProperty(ObjectOrientation.LEFT.SpriteParameterName);

                    Assertion.AssertNotEmpty(spriteId);
                    ViewObject.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                else
                {
                    ViewObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (string.IsNullOrEmpty(spriteId))
                {
                    spriteId = tileItem.Data.GetProperty(ObjectOrientation.DOWN.SpriteParameterName);
                }

                quad.CreateMesh(grid.TileWorldWidth, grid.TileWorldHeight);
                quad.SetMaterial(MaterialPool.RequestMaterial(tiledTexture.Texture, "RequestMaterial"));
                quad.SetSortingLayer(tileLayer);
                quad.SetUvs(tiledTexture.GetUvs(spriteId));
            }

            // White with the item's alpha, applied on both branches.
            quad.SetColor(new Color(1f, 1f, 1f, tileItem.Data.Alpha));
        }
    }
}
