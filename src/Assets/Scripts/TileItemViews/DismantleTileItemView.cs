/*
 * Shows a dismantle overlay on every tile an item occupies. Init lays one pooled quad over each
 * occupied cell of the item's rotated layout and keeps the SwarmItem component of each quad.
 * Recycle returns all of them to the pool before the base view is recycled.
 */
using Common;
using UnityEngine;

namespace Game {
    internal class DismantleTileItemView : TileItemView {
        private readonly SimpleList<SwarmItem> tileSwarms = new SimpleList<SwarmItem>();

        [SerializeField]
        private Material material;

        [SerializeField]
        private Texture2D texture;

        protected override void Awake() {
            base.Awake();

            Assertion.AssertNotNull( material );
            Assertion.AssertNotNull( texture );

            // Assigns the texture to the serialized Material itself, so every renderer that shares
            // that material shows it.
            material.mainTexture = texture;
        }

        public override void Init( TileItem tileItem, string tileLayer ) {
            base.Init( tileItem, tileLayer );

            TileItemLayout layout = new TileItemLayout();
            ObjectOrientation.ResolveRotatedLayout( tileItem.Orientation, tileItem.Data, layout );

            Tile minPositionTile = TileUtils.ResolveTile( tileItem.MinPosition );
            TileGrid tileGrid = minPositionTile.Grid;

            tileSwarms.Clear();

            // Layout cell (x, y) maps to the grid tile offset by (x, y) from the item's minimum
            // tile; with a minimum cell of (10, 4), cell (1, 2) lands on tile (11, 6).
            for ( int x = 0; x < layout.Width; ++x ) {
                for ( int y = 0; y < layout.Height; ++y ) {
                    int flagValue = layout.GetFlagValue( x, y );

                    // Cells whose flag has no occupy bit get no overlay.
                    if ( !TileItemLayout.ContainsOccupyItem( flagValue ) ) {
                        continue;
                    }

                    GridCell startCell = minPositionTile.Cell;
                    Tile currentTile = tileGrid.GetTile( startCell.x + x, startCell.y + y );

                    var graphicObject = TileObjectPool.RequestTileObject( "DismantleTile" );
                    graphicObject.transform.position = currentTile.Cell.centerWorldPosition;

                    TileQuad quad = graphicObject.GetComponent<TileQuad>();
                    // Each quad is one tile wide and one tile high, centered on its tile.
                    quad.CreateMesh( tileGrid.TileWorldWidth, tileGrid.TileWorldHeight );
                    quad.SetMaterial( material );
                    quad.SetSortingLayer( "Dismantle" );

                    SwarmItem item = graphicObject.GetComponent<SwarmItem>();
                    Assertion.AssertNotNull( item );

                    tileSwarms.Add( item );
                }
            }
        }

        public override void Recycle() {
            for ( int i = 0; i < tileSwarms.Count; ++i ) {
                tileSwarms[ i ].Recycle();
            }

            tileSwarms.Clear();

            base.Recycle();
        }
    }
}
