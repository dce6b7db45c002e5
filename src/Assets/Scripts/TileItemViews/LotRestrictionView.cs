/*
 * Draws a lot restriction as one quad stretched over the item's whole rotated footprint, instead
 * of a single-tile sprite.
 */
using Common;
using UnityEngine;

namespace Game {
    public class LotRestrictionView : ObjectTileItemView {

        private const int TEXTURE_PIXELS_PER_TILE = 128;

        private TileItemLayout rotatedLayout;

        public override void Init( TileItem tileItem, string tileLayer ) {

            // Built before base.Init because CreateQuad reads the layout's size.
            rotatedLayout = new TileItemLayout();
            ObjectOrientation.ResolveRotatedLayout( tileItem.Orientation, tileItem.Data, rotatedLayout );

            base.Init( tileItem, tileLayer );
        }

        protected override void CreateQuad( string spriteId ) {
            var textureEntry = PackedTextureManager.GetPackedTextureEntry( spriteId );
            Assertion.AssertNotNull( textureEntry, spriteId );

            // Texture size in tiles times layout size: a 256-pixel-wide texture on a layout 3
            // tiles wide gives 256 / 128 * 3 = 6, so the mesh is six tile widths across.
            float fullWidth = textureEntry.OriginalWidth / (float)TEXTURE_PIXELS_PER_TILE * rotatedLayout.Width;
            float fullHeight = textureEntry.OriginalHeight / (float)TEXTURE_PIXELS_PER_TILE * rotatedLayout.Height;

            var tileGrid = TileUtils.ResolveTileGrid();
            tileQuad.CreateMesh( tileGrid.TileWorldWidth * fullWidth, tileGrid.TileWorldHeight * fullHeight );
        }

        protected override void SetSprite( string spriteId ) {
            var textureEntry = PackedTextureManager.GetPackedTextureEntry( spriteId );
            Assertion.AssertNotNull( textureEntry );
            // The material comes from the pool, keyed by the entry's atlas, and the UVs select the
            // sprite inside that atlas.
            tileQuad.SetMaterial( MaterialPool.RequestMaterial( textureEntry.Atlas, "RequestMaterialCover" ) );
            tileQuad.SetUvs( textureEntry.Uvs );
        }
    }
}
