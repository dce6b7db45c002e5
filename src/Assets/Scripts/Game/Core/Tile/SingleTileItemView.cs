/*
 * View for a tile item shown as a single sprite. Init fetches a texture by the item's ID through
 * the query system, builds a sprite from it, applies the tint, and places the object at the center
 * of the item's tile.
 */
using Common;
using Common.Query;
using UnityEngine;

namespace Game
{
    internal class SingleTileItemView : TileItemView
    {
        [SerializeField] private Color tintColor = ColorUtils.WHITE;

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        public override void Init(TileItem tileItem, string tileLayer)
        {
            base.Init(tileItem, tileLayer);

            Assertion.AssertNotNull(spriteRenderer);

            IQueryRequest request = QuerySystem.Start("RequestStreamingTexture");
            request.AddParameter("ID", tileItem.Data.Id);
            var texture = QuerySystem.Complete<Texture2D>(request);

            // The pivot is the texture's center, and 768 texture pixels span one world unit.
            Sprite sprite = Sprite.Create(
                texture,
                new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f),
                768f);

            spriteRenderer.sprite = sprite;
            spriteRenderer.color = tintColor;

            var tile = TileUtils.ResolveTile(tileItem.Position);
            transform.position = tile.Cell.centerWorldPosition;

            // The item's sorting layer is applied only when its name has non-whitespace text;
            // otherwise the renderer keeps its current layer.
            if (string.IsNullOrEmpty(tileItem.Data.SortingLayerName.Trim()) == false)
            {
                spriteRenderer.sortingLayerName = tileItem.Data.SortingLayerName;
            }
        }
    }
}
