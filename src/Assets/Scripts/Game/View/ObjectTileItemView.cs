/*
 * Renders a tile item as a TileQuad mesh. PrepareView resolves the sprite id from the orientation
 * and builds a mesh sized from the packed texture's original pixels at 128 pixels per tile. It
 * then assigns the atlas material, the UVs, the item's alpha and the sorting layer. Init then
 * centers the root between the footprint's first and last tiles. It places the quad at the image
 * center plus the per-orientation offset, scaled to world units, and adds optional jitter. Finally
 * it sets the root's z depth from the image height or to a fixed value. Subclasses can redirect
 * the positioned object through ViewObject and replace PrepareView.
 */
using CommonEcs;
using Common;
using Common.Math;
using UnityEngine;

namespace Game
{
    public class ObjectTileItemView : TileItemView
    {
        /// <summary>
        /// Private protected: visible to subclasses in the same assembly only.
        /// </summary>
        [SerializeField] private protected TileQuad tileQuad;
        [SerializeField] private bool randomTileOffset;
        
        /// <summary>
        /// Example: a 256x384 pixel texture becomes a quad 2 tiles wide and 3 tiles high.
        /// </summary>
        private const int TEXTURE_PIXELS_PER_TILE = 128;
        
        public override void Init(TileItem tileItem, string tileLayer)
        {
            base.Init(tileItem, tileLayer);
            
            Assertion.AssertNotNull(tileQuad, tileItem.Data.Id);
            
            // Runs before positioning; ResolveSpriteId also sets the rotation of ViewObject here.
            PrepareView(tileItem, tileLayer);

            Tile tile = TileUtils.ResolveTile(tileItem.MinPosition);

            TileItemLayout layout = new TileItemLayout();
            // The layout for the current orientation gives the footprint width and height used
            // below.
            ObjectOrientation.ResolveRotatedLayout(tileItem.Orientation, tileItem.Data, layout);

            IntVector2 topRightPosition = new IntVector2();
            GridCell cell = tile.Cell;

            // Top-right cell is min plus size minus one: a 2x2 item at (3, 4) gives (4, 5).
            topRightPosition.Set(cell.x + layout.Width - 1, cell.y + layout.Height - 1);

            Tile topRightTile = TileUtils.ResolveTile(topRightPosition);

            Vector3 minPosition = cell.centerWorldPosition;
            Vector3 center = minPosition;

            Vector3 maxPosition = topRightTile.Cell.centerWorldPosition;

            // Moving halfway toward the top-right center places the root at the middle of the
            // footprint.
            center.x += (maxPosition.x - minPosition.x) / 2;
            center.y += (maxPosition.y - minPosition.y) / 2;

            transform.position = center;

            // The offset is in tile units, scaled by the tile's world size: (0.5, 0) with a tile
            // width of 2 gives 1 world unit.
            Vector3 objectOffset = (Vector3)tileItem.Data.ResolveOffset(tileItem.Orientation);

            objectOffset.x *= tile.Grid.TileWorldWidth;
            objectOffset.y *= tile.Grid.TileWorldHeight;
            
            Vector3 imageCenter = TileUtils.ResolveImageCenter(tile, layout) + objectOffset;

            if (randomTileOffset)
            {
                // Jitter is up to 40% of the cell width, applied on both x and y.
                float offset = cell.width * 0.4f;

                imageCenter.x += UnityEngine.Random.Range(-offset, offset);
                imageCenter.y += UnityEngine.Random.Range(-offset, offset);
            }
            
            ViewObject.transform.position = imageCenter;
            
            TileGrid tileGrid = tile.Grid;
            Tile minTile = tileGrid.GetTile(cell.x, cell.y);

            Assertion.AssertNotNull(minTile);
            
            if (tileItem.Data.SetZDepth)
            {
                // Depth follows the image height: y = 20 with ZOffset 0.5 gives z = 2.5. Items
                // without SetZDepth use z = 2.
                float z = imageCenter.y * 0.1f + tileItem.Data.ZOffset;
                transform.SetLocalZ(z);
            }
            else
            {
                transform.SetLocalZ(2);
            }
            // The view object's local z is reset to 0, so it shares the depth set on the root.
            ViewObject.transform.SetLocalZ(0f);
        }

        /// <summary>
        /// Object that Init positions and ResolveSpriteId mirrors; subclasses may point this at
        /// another object.
        /// </summary>
        protected virtual GameObject ViewObject => tileQuad.gameObject;
        
        protected virtual void PrepareView(TileItem tileItem, string tileLayer)
        {
            string spriteId = ResolveSpriteId(tileItem);

            Assertion.AssertNotEmpty(spriteId, tileItem.Data.Id);

            CreateQuad(spriteId);
            SetSprite(spriteId);
            
            Color color = ColorUtils.WHITE;
            color.a = tileItem.Data.Alpha;

            tileQuad.Color = color;
            tileQuad.SetSortingLayer(tileItem.Data.SortingLayerName);
        }
        
        /// <summary>
        /// Same resolution as the sprite view. RIGHT without its own sprite reuses LEFT with a 180
        /// degree y rotation on ViewObject; otherwise the rotation is reset. A still-empty id falls
        /// back to GetOppositeOrientationSprite.
        /// </summary>
        protected string ResolveSpriteId(TileItem tileItem)
        {
            string spriteId = tileItem.Data.GetProperty(tileItem.Orientation.SpriteParameterName);

            if (string.IsNullOrEmpty(spriteId) && tileItem.Orientation == ObjectOrientation.RIGHT)
            {
                spriteId = tileItem.Data.GetProperty(ObjectOrientation.LEFT.SpriteParameterName);

                Assertion.AssertNotEmpty(spriteId);
                ViewObject.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            }
            else
            {
                ViewObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            }

            if (string.IsNullOrEmpty(spriteId))
            {
                spriteId = tileItem.GetOppositeOrientationSprite();
            }

            return spriteId;
        }

        /// <summary>
        /// Size in tiles is the original pixel size divided by 128, then scaled by the grid's tile
        /// world size.
        /// </summary>
        protected virtual void CreateQuad(string spriteId)
        {
            PackedTextureEntry textureEntry = PackedTextureManager.GetPackedTextureEntry(spriteId);
            
            Assertion.AssertNotNull(textureEntry, spriteId);
            
            float width = textureEntry.OriginalWidth / (float)TEXTURE_PIXELS_PER_TILE;
            float height = textureEntry.OriginalHeight / (float)TEXTURE_PIXELS_PER_TILE;

            TileGrid grid = TileUtils.ResolveTileGrid();
            
            tileQuad.CreateMesh(grid.TileWorldWidth * width, grid.TileWorldHeight * height);
        }

        /// <summary>
        /// Material comes from the pool for the entry's atlas, and UVs select the sprite within
        /// that atlas.
        /// </summary>
        protected virtual void SetSprite(string spriteId)
        {
            PackedTextureEntry entry = PackedTextureManager.GetPackedTextureEntry(spriteId);
            
            Assertion.AssertNotNull(entry);
            
            tileQuad.SetMaterial(MaterialPool.RequestMaterial(entry.Atlas, "RequestMaterial"));
            tileQuad.SetUvs(entry.Uvs);
        }

        /// <summary>
        /// Takes an entry the caller already holds and does not assert it.
        /// </summary>
        public void SetSprite(PackedTextureEntry entry)
        {
            tileQuad.SetMaterial(MaterialPool.RequestMaterial(entry.Atlas, "RequestMaterial"));
            tileQuad.SetUvs(entry.Uvs);
        }

        private static GameObject ResolveCharacterSlotView()
        {
            Common.Query.IQueryRequest request = Common.Query.QuerySystem.Start("RequestTileObject");
            request.AddParameter("Name", "CharacterSlotView");
            return Common.Query.QuerySystem.Complete<GameObject>(request);
        }

        public GameObject QuadGameObject => tileQuad.gameObject;
        
        protected TileQuad Quad => tileQuad;
        
        /// <summary>
        /// Pass-through to the quad's colour; PrepareView sets it to white with the item's alpha.
        /// </summary>
        public Color Color
        {
            get
            {
                return tileQuad.Color;
            }
            set
            {
                tileQuad.Color = value;
            }
        }
    }
}
