/*
 * Tests the tile-item view classes that placing an object creates. This covers quad placement and
 * size, sprite choice by orientation and mode, animation timing, door opening and closing, tiled
 * textures, sprite subviews and particles, and the return of views and their parts to
 * TileObjectPool on Recycle. Place adds an object and casts the view of the OBJECTS-layer item at
 * the placed tile, so each item id must map to the view class asked for. UV arrays are compared by
 * reference with the packed texture entries, so a check passes only when the view holds the exact
 * entry for that sprite id. CS0612, the warning for use of obsolete members, is turned off for the
 * file.
 */
using System.Linq;
using System.Reflection;
using Common;
using Common.Math;
using CommonEcs;
using Example;
using UnityEngine;
using Xunit;

#pragma warning disable CS0612

namespace Game.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// The cast throws if the item id is set up with a different view class.
        /// </summary>
        private static T Place<T>(string itemId, int x, int y, ObjectOrientation orientation) where T : TileItemView
        {
            ObjectUtils.AddObject(itemId, new IntVector2(x, y), orientation);
            return (T)TileUtils.ResolveTile(x, y).GetItem(TileLayers.OBJECTS).View;
        }

        private static Vector3 Center(int x, int y) => TileUtils.ResolveTile(x, y).Cell.centerWorldPosition;

        private static Vector2[] Uvs(string spriteId) => PackedTextureManager.GetPackedTextureEntry(spriteId).Uvs;

        private static TileQuad Quad(ObjectTileItemView view) => view.QuadGameObject.GetComponent<TileQuad>();

        /// <summary>
        /// Only x and y are compared; z is left out because the view's local z is derived from y,
        /// as the first test checks.
        /// </summary>
        private static void AssertAt(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 4);
            Assert.Equal(expected.y, actual.y, 4);
        }

        [Fact]
        public void ObjectTileItemView_PlacesItsQuadOnTheImageTilesAndReturnsToItsPool()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // A desk facing DOWN at (20, 20) covers (20..21, 20..21), so the view sits at the
                // midpoint of the centres of (20, 20) and (21, 21).
                ObjectTileItemView view = Place<ObjectTileItemView>("Desk", 20, 20, ObjectOrientation.DOWN);
                float tileWidth = scene.TileGrid.TileWorldWidth;
                float tileHeight = scene.TileGrid.TileWorldHeight;

                AssertAt((Center(20, 20) + Center(21, 21)) / 2f, view.transform.position);
                // The quad is centred over the image row y = 21 and raised by a quarter tile
                // height; the view's local z is then 0.1 times that y.
                Vector3 image = (Center(20, 21) + Center(21, 21)) / 2f + new Vector3(0f, 0.25f * tileHeight, 0f);
                AssertAt(image, view.QuadGameObject.transform.position);
                Assert.Equal(image.y * 0.1f, view.transform.localPosition.z, 4);

                TileQuad quad = Quad(view);
                // The quad is 2 tiles wide and 3 tall, one row taller than the 2x2 footprint, and
                // is drawn half transparent.
                Assert.Equal(2 * tileWidth, quad.Width, 4);
                Assert.Equal(3 * tileHeight, quad.Height, 4);
                Assert.Same(Uvs("ObjDown"), quad.Uvs);
                Assert.Equal(0.5f, quad.Color.a);
                Assert.Equal("Default", quad.SortingLayerName);

                // Recycle deactivates the view and hands its GameObject back, so the next request
                // for that pool key returns the same object.
                view.Recycle();
                Assert.False(view.gameObject.activeSelf);
                Assert.Same(view.gameObject, TileObjectPool.RequestTileObject("ObjectTileItemView"));
            }
        }

        [Fact]
        public void SingleTileAndLotRestrictionViews_DressFromTheirTextures()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // The poster's static data is changed before placement, so the new SpriteRenderer
                // picks up the "Walls" sorting layer.
                TileUtils.ResolveStaticData("Poster").SortingLayerName = "Walls";
                SingleTileItemView poster = Place<SingleTileItemView>("Poster", 30, 20, ObjectOrientation.DOWN);
                SpriteRenderer renderer = poster.GetComponent<SpriteRenderer>();
                Assert.Equal(4, renderer.sprite.texture.width);
                Assert.Equal(2, renderer.sprite.texture.height);
                Assert.Equal(768f, renderer.sprite.pixelsPerUnit);
                Assert.Equal(new Color(0f, 0f, 0f, 1f), renderer.sprite.texture.GetPixel(3, 1));
                Assert.Equal("Walls", renderer.sortingLayerName);
                AssertAt(Center(30, 20), poster.transform.position);

                // The LotBorder cover quad spans 4 x 6 tiles and uses the RequestMaterialCover
                // material.
                TileQuad cover = Quad(Place<LotRestrictionView>("LotBorder", 40, 20, ObjectOrientation.DOWN));
                Assert.Equal(4 * scene.TileGrid.TileWorldWidth, cover.Width, 4);
                Assert.Equal(6 * scene.TileGrid.TileWorldHeight, cover.Height, 4);
                Assert.Equal("RequestMaterialCover", cover.Material.name);
                Assert.Same(Uvs("ObjDown"), cover.Uvs);
            }
        }

        [Fact]
        public void MultipleModeViews_SetModes_AndGoBackToTheDefaultModeOnRecycle()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                string[] itemIds = { "Lamp", "Sign", "TrashBin" };
                // All three item ids use MultipleModeTileItemView. A view starts on ObjDown and
                // shows LampOn in the "On" mode, and Recycle puts it on LampOff, not on the sprite
                // it started with.
                for (int i = 0; i < itemIds.Length; ++i)
                {
                    MultipleModeTileItemView view = Place<MultipleModeTileItemView>(itemIds[i], 20 + 10 * i, 30, ObjectOrientation.DOWN);
                    Assert.Same(Uvs("ObjDown"), Quad(view).Uvs);
                    view.SetMode("On");
                    Assert.Same(Uvs("LampOn"), Quad(view).Uvs);
                    view.Recycle();
                    Assert.Same(Uvs("LampOff"), Quad(view).Uvs);
                }

                // The Sign view is also a MultipleModeWithBackgroundTileItemView;
                // SetQuadActive(false) deactivates its quad.
                MultipleModeWithBackgroundTileItemView sign = Place<MultipleModeWithBackgroundTileItemView>("Sign", 50, 30, ObjectOrientation.DOWN);
                sign.SetMode("On");
                Assert.Equal("On", sign.CurrentMode);
                sign.SetQuadActive(false);
                Assert.False(sign.QuadGameObject.activeSelf);
            }
        }

        [Fact]
        public void DismantleTileItemView_PutsAQuadOnEachOccupiedTile_RecycledWithTheView()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // The mark is recycled at once, so the four tile quads it made for (50..51,
                // 20..21) are back in the DismantleTile pool.
                Place<TileItemView>("DismantleMark", 50, 20, ObjectOrientation.DOWN).Recycle();

                var quads = Enumerable.Range(0, 4).Select(i => TileObjectPool.RequestTileObject("DismantleTile").GetComponent<TileQuad>()).ToList();
                Assert.All(quads, quad => Assert.True(quad.SortingLayerName == "Dismantle" && quad.Material.mainTexture != null));
                Assert.Equal(scene.TileGrid.TileWorldWidth, quads[0].Width, 4);
                Vector3[] centers = { Center(50, 20), Center(51, 20), Center(50, 21), Center(51, 21) };
                // Each of the four tile centres must have a pooled quad within 0.001 world units
                // of it. A fifth request is expected to yield a quad with no material, so exactly
                // four were pooled.
                Assert.All(centers, center => Assert.Contains(quads, quad => (quad.transform.position - center).sqrMagnitude < 1e-6f));
                Assert.Null(TileObjectPool.RequestTileObject("DismantleTile").GetComponent<TileQuad>().Material);
            }
        }

        [Fact]
        public void AnimatedViews_AdvanceFramesByTheClipTime_LoopingOrFinishing()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                AnimatedObjectTileItemView fountain = Place<AnimatedObjectTileItemView>("Fountain", 60, 20, ObjectOrientation.DOWN);
                // The fountain loops: Frame1 after 2 frames, back to Frame0 after 2 more, and
                // still playing.
                scene.RunFrames(2);
                Assert.Same(Uvs("Frame1"), Quad(fountain).Uvs);
                scene.RunFrames(2);
                Assert.Same(Uvs("Frame0"), Quad(fountain).Uvs);
                Assert.True(fountain.IsPlaying);

                scene.RunFrames(1);
                GameSignals.OBJECT_REMOVED.ClearParameters();
                GameSignals.OBJECT_REMOVED.AddParameter("ObjectData", fountain.TileItem.ObjectData);
                // Removal stops the animation; placing another Fountain hands back the same pooled
                // view reset to Frame0, and the loop restarts.
                GameSignals.OBJECT_REMOVED.Dispatch();
                Assert.False(fountain.IsPlaying);
                Assert.Same(fountain, Place<AnimatedObjectTileItemView>("Fountain", 60, 30, ObjectOrientation.DOWN));
                Assert.Same(Uvs("Frame0"), Quad(fountain).Uvs);
                scene.RunFrames(2);
                Assert.Same(Uvs("Frame1"), Quad(fountain).Uvs);

                FishPondTileItemView pond = Place<FishPondTileItemView>("FishPond", 70, 20, ObjectOrientation.DOWN);
                // The pond does not play on placement. It shows Frame0 then Frame1, and then stops
                // on Frame1 rather than looping.
                Assert.False(pond.IsPlaying);
                scene.RunFrames(1);
                Assert.Same(Uvs("Frame0"), Quad(pond).Uvs);
                scene.RunFrames(1);
                Assert.Same(Uvs("Frame1"), Quad(pond).Uvs);
                scene.RunFrames(2);
                Assert.False(pond.IsPlaying);
                Assert.Same(Uvs("Frame1"), Quad(pond).Uvs);

                bool finished = false;
                // The callback passed to PlayAnimation runs after the fourth frame, not after the
                // third.
                pond.PlayAnimation("PondAnimation", () => finished = true);
                scene.RunFrames(3);
                Assert.False(finished);
                scene.RunFrames(1);
                Assert.True(finished);
            }
        }

        [Fact]
        public void DoorTileItemView_OpensWaitsAndCloses_WithStaffOnlySprites()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                DoorTileItemView door = Place<DoorTileItemView>("Gate", 80, 20, ObjectOrientation.DOWN);
                Assert.Same(Uvs("ObjDown"), Quad(door).Uvs);

                // Open shows Frame0 at once and reaches Frame1 within 12 frames. The door then
                // holds still, and within 30 more frames it is closed on its normal sprite.
                door.Open();
                Assert.Same(Uvs("Frame0"), Quad(door).Uvs);
                scene.RunFrames(12);
                Assert.Same(Uvs("Frame1"), Quad(door).Uvs);
                Assert.False(door.IsPlaying);
                scene.RunFrames(30);
                Assert.Same(Uvs("ObjDown"), Quad(door).Uvs);

                // UpdateView(true) switches to the staff-only sprite. The next Open shows Frame1
                // immediately, and closing returns to StaffDown rather than ObjDown.
                door.UpdateView(true);
                Assert.Same(Uvs("StaffDown"), Quad(door).Uvs);
                door.Open();
                Assert.Same(Uvs("Frame1"), Quad(door).Uvs);
                scene.RunFrames(30);
                Assert.Same(Uvs("StaffDown"), Quad(door).Uvs);
            }
        }

        [Fact]
        public void TiledTextureViews_TakeTheirTileUvs_AndHideOrShow()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                TiledTextureView grass = Place<TiledTextureView>("Grass", 90, 20, ObjectOrientation.DOWN);
                // spriteHandle is private, so it is read through reflection to check the sprite
                // entity it controls.
                SpriteInLayerHandle handle = (SpriteInLayerHandle)typeof(TiledTextureView).GetField("spriteHandle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grass);
                Assert.True(handle.Exists);
                Assert.Equal(Uvs("ObjDown")[0].x, handle.Pull().uvOffset.x);
                // Hide and Show act through the colour alpha of the sprite entity, and Recycle
                // releases the entity so the handle no longer exists.
                grass.Hide();
                Assert.Equal(0f, handle.Pull().color.a);
                grass.Show();
                Assert.Equal(1f, handle.Pull().color.a);
                grass.Recycle();
                Assert.False(handle.Exists);

                // A carpet uses the plain quad view with a one-tile width and the OBJECTS sorting
                // layer.
                TileQuad carpet = Quad(Place<ObjectTileItemView>("Carpet", 100, 20, ObjectOrientation.DOWN));
                Assert.Same(Uvs("ObjDown"), carpet.Uvs);
                Assert.Equal(scene.TileGrid.TileWorldWidth, carpet.Width, 4);
                Assert.Equal(TileLayers.OBJECTS, carpet.SortingLayerName);
            }
        }

        [Fact]
        public void ObjectSpriteView_ShowsSubviewsAndParticles_AndResetsThemOnRecycle()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                ObjectSpriteView bed = Place<ObjectSpriteView>("Bed", 110, 20, ObjectOrientation.DOWN);
                PackedSpriteWrapper sprite = bed.ViewTransform.GetComponent<PackedSpriteWrapper>();
                Assert.Equal("ObjDown", sprite.SpriteId);
                Assert.True(sprite.SpriteEntityExists);
                Assert.Equal("Furniture", sprite.SortingLayerName);
                // The bed's sprite goes to the Furniture layer entity, which must differ from the
                // entity for "Default".
                Assert.NotEqual(GameQueries.GET_SPRITE_LAYER_ENTITY.Execute(new GetSpriteLayerEntity("Default")), sprite.SpriteLayerEntity);

                ObjectSubview subviews = bed.GetComponent<ObjectSubview>();
                // Subview 0 starts hidden. Show activates it with its own sprite entity on the
                // bed's layer entity, 0.5 units above the bed, and a point 1 unit below the bed
                // picks subview 1 as nearest.
                PackedSpriteWrapper pillow = subviews.GetAt(0).ViewTransform.GetComponent<PackedSpriteWrapper>();
                Assert.False(pillow.gameObject.activeSelf);
                subviews.Show(0, "Frame1");
                Assert.True(pillow.gameObject.activeSelf);
                Assert.True(pillow.SpriteEntityExists);
                Assert.Equal("Frame1", pillow.SpriteId);
                Assert.Equal(sprite.SpriteLayerEntity, pillow.SpriteLayerEntity);
                AssertAt(bed.transform.position + new Vector3(0f, 0.5f, 0f), subviews.GetAt(0).ViewPosition);
                Assert.Equal(1, subviews.GetIndexOfNearestSubview(bed.transform.position + new Vector3(0f, -1f, 0f), ObjectOrientation.DOWN));

                ParticleEffectSubview steam = bed.GetComponent<ParticleEffectSubviewCollection>().Get("Steam");
                steam.SetOrientation(ObjectOrientation.DOWN);
                // For DOWN the steam effect sits 1 unit up in local space.
                Assert.Equal(1f, steam.transform.localPosition.y);
                steam.Play();
                Assert.True(steam.GetComponent<ParticleSystem>().isPlaying);

                // Recycle stops the particles, hides the subviews and releases the sprite entities
                // of both the bed and its subview.
                bed.Recycle();
                Assert.False(steam.GetComponent<ParticleSystem>().isPlaying);
                Assert.False(pillow.gameObject.activeSelf);
                Assert.False(pillow.SpriteEntityExists);
                Assert.False(sprite.SpriteEntityExists);
            }
        }

        [Fact]
        public void Views_FallBackToTheLeftSpriteFacingRight_AndToTheOppositeSprite()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // With no right-facing sprite, RIGHT uses ObjLeft and turns the quad 180 degrees
                // about y; UP falls back to ObjDown.
                ObjectTileItemView desk = Place<ObjectTileItemView>("Desk", 20, 40, ObjectOrientation.RIGHT);
                Assert.Same(Uvs("ObjLeft"), Quad(desk).Uvs);
                Assert.Equal(180f, desk.QuadGameObject.transform.eulerAngles.y);
                desk = Place<ObjectTileItemView>("Desk", 30, 40, ObjectOrientation.UP);
                Assert.Same(Uvs("ObjDown"), Quad(desk).Uvs);

                // A mode sprite facing RIGHT also falls back to its left version, and "Off" uses
                // the item's ObjLeft.
                MultipleModeTileItemView lamp = Place<MultipleModeTileItemView>("Lamp", 40, 40, ObjectOrientation.RIGHT);
                lamp.SetMode("On");
                Assert.Same(Uvs("LampOnLeft"), Quad(lamp).Uvs);
                lamp.SetMode("Off");
                Assert.Same(Uvs("ObjLeft"), Quad(lamp).Uvs);

                ObjectTileItemView carpet = Place<ObjectTileItemView>("Carpet", 50, 40, ObjectOrientation.RIGHT);
                Assert.Same(Uvs("ObjLeft"), Quad(carpet).Uvs);
                // The carpet mirrors by a local x scale of -1 rather than by a rotation.
                Assert.Equal(-1f, carpet.QuadGameObject.transform.localScale.x);

                DoorTileItemView door = Place<DoorTileItemView>("Gate", 70, 40, ObjectOrientation.RIGHT);
                door.UpdateView(true);
                // The staff-only door has a StaffRight sprite of its own, yet the quad is still
                // turned 180 degrees.
                Assert.Same(Uvs("StaffRight"), Quad(door).Uvs);
                Assert.Equal(180f, door.QuadGameObject.transform.eulerAngles.y);
            }
        }
    }
}
