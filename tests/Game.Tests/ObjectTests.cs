/*
 * Tests object placement and removal. This covers tile occupancy and blocker flags, object views,
 * lookup by id, rectangle and nearest-object queries, per-item object counts, a per-object class
 * mapper that persists across a save and load, and the rotated layouts of a multi-tile shelf.
 * Place captures the ObjectData made by a placement by listening on OBJECT_ADDED only for the
 * length of the AddObject call. Dispatch sends OBJECT_ADDED or OBJECT_REMOVED with a given
 * ObjectData, which is how the tests remove objects. Rectangle bounds are read by reflection from
 * the private envelope field of RTree.Rectangle, so they can be compared as RBush Envelopes.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;
using Example;
using RBush;
using UnityEngine;
using Xunit;
using Rectangle = RTree.Rectangle;

namespace Game.Tests
{
    public class ObjectTests
    {
        /// <summary>
        /// Component that DeskMapper attaches to mapped objects; Uses is marked [Persist], so the
        /// mapper's Serialize writes it and Deserialize restores it.
        /// </summary>
        public class Desk : ObjectDataClassAdapter
        {
            [Persist]
            public int Uses { get; set; }
        }

        /// <summary>
        /// Gets its item id through the objectName field, which AddMapper sets by reflection.
        /// </summary>
        private class DeskMapper : ObjectDataToClassMapper<Desk>
        {
        }

        /// <summary>
        /// Matcher for MatchExplicit that unwraps the option to its value, or to null when there is
        /// none, so lookups can be checked with Assert.Same or Assert.Null.
        /// </summary>
        private struct Found : IFuncOptionMatcher<ObjectData, ObjectData>
        {
            public ObjectData OnSome(ObjectData value) => value;
            public ObjectData OnNone() => null;
        }

        private static ObjectData ById(int id) => ObjectQueries.GET_OBJECT_BY_ID.Execute(id).MatchExplicit<Found, ObjectData>(new Found());

        /// <summary>
        /// Lets through every object whose MinPos.x differs from X.
        /// </summary>
        private sealed class NotAt : ICondition<ObjectData>
        {
            public int X;
            public bool IsMet(ObjectData item) => item.MinPos.x != X;
        }

        /// <summary>
        /// The listener is attached only around AddObject, so it captures this placement alone. The
        /// last OBJECT_ADDED dispatched during the call wins, and null comes back if none is
        /// dispatched.
        /// </summary>
        private static ObjectData Place(string itemId, int x, int y, ObjectOrientation orientation)
        {
            ObjectData added = null;
            Signal.SignalListener listener = p => added = (ObjectData)p.GetParameter("ObjectData");
            GameSignals.OBJECT_ADDED.AddListener(listener);
            ObjectUtils.AddObject(itemId, new IntVector2(x, y), orientation);
            GameSignals.OBJECT_ADDED.RemoveListener(listener);
            return added;
        }

        private static void Dispatch(Signal signal, ObjectData objectData)
        {
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        /// <summary>
        /// Reads the private envelope field through reflection, since the tests compare bounds as
        /// Envelope values.
        /// </summary>
        private static Envelope Box(Rectangle rectangle)
        {
            return (Envelope)typeof(Rectangle).GetField("envelope", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rectangle);
        }

        /// <summary>
        /// overlapping picks GetObjectsOverlappingRectangle (any shared tile); otherwise
        /// GetObjectsInRectangle, which the tests show needs the object to lie wholly inside.
        /// </summary>
        private static IReadOnlyList<ObjectData> Query(bool overlapping, int x1, int y1, int x2, int y2)
        {
            SimpleList<ObjectData> result = new SimpleList<ObjectData>();
            Rectangle rectangle = new Rectangle(x1, y1, x2, y2);
            if (overlapping)
            {
                ObjectUtils.GetObjectsOverlappingRectangle(rectangle, result);
            }
            else
            {
                ObjectUtils.GetObjectsInRectangle(rectangle, result);
            }

            return result.AsReadOnly;
        }

        [Fact]
        public void AddObjectPlacesTheObjectOnItsTilesWithItsView()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // A table facing LEFT at (20, 20) covers (20, 20) and (21, 20), and (21, 20) is
                // its image tile.
                ObjectData table = Place(SceneBuilder.TABLE, 20, 20, ObjectOrientation.LEFT);
                Tile minTile = scene.TileGrid.GetTile(20, 20);
                Tile imageTile = scene.TileGrid.GetTile(21, 20);

                Assert.Equal(TileLayers.OBJECTS, table.Layer);
                Assert.Same(table, ById(table.ObjectId));
                // Ids are handed out in order: the next placement gets the table's id + 1.
                Assert.Equal(table.ObjectId + 1, Place(SceneBuilder.WALL, 25, 20, ObjectOrientation.DOWN).ObjectId);

                TileItem minItem = minTile.GetItem(TileLayers.OBJECTS);
                TileItem imageItem = imageTile.GetItem(TileLayers.OBJECTS);
                Assert.True(minItem.ObjectData == table && imageItem.ObjectData == table);
                Assert.Equal(new IntVector2(21, 20), imageItem.Position);
                Assert.True(imageTile.HasFlag(TileItemLayout.IMAGE) && imageTile.HasStudentBlocker);
                // The min tile blocks students but not physical movement, and only the other tile
                // carries the IMAGE flag.
                Assert.True(!minTile.HasFlag(TileItemLayout.IMAGE) && minTile.HasStudentBlocker && !minTile.HasPhysicalBlocker);

                ObjectTileItemView view = Assert.IsType<ObjectTileItemView>(table.View);
                Assert.Same(view, minItem.View);
                Assert.Same(table, view.TileItem.ObjectData);
                // The view's quad is one tile wide, and both the view and ResolveCenter sit at the
                // midpoint of the two tile centres.
                Assert.Equal(scene.TileGrid.TileWorldWidth, view.QuadGameObject.GetComponent<TileQuad>().Width, 3);
                Vector3 center = ObjectUtils.ResolveCenter(table);
                Assert.Equal((minTile.Cell.centerWorldPosition.x + imageTile.Cell.centerWorldPosition.x) / 2, center.x, 3);
                Assert.Equal(center.x, view.transform.position.x, 3);

                // Removal clears the tile items and blocker flags, deactivates the view and drops
                // the id from lookup.
                Dispatch(GameSignals.OBJECT_REMOVED, table);
                Assert.Null(minTile.GetItem(TileLayers.OBJECTS));
                Assert.False(imageTile.HasStudentBlocker);
                Assert.False(view.gameObject.activeSelf);
                Assert.Null(ById(table.ObjectId));
            }
        }

        [Fact]
        public void RectangleQueriesTellInsideFromTouching()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                ObjectData wall = Place(SceneBuilder.WALL, 10, 10, ObjectOrientation.DOWN);
                ObjectData table = Place(SceneBuilder.TABLE, 11, 10, ObjectOrientation.DOWN);

                // The wall is at (10, 10) and the table starts at (11, 10). Containment of
                // (10,10)-(11,10) finds only the wall, while (10,10)-(11,11) finds both, so the
                // table also covers (11, 11). Overlap with (12,9)-(14,14) finds nothing, so the
                // table does not reach x = 12.
                Assert.Equal(new[] { wall }, Query(false, 10, 10, 11, 10));
                Assert.Equal(2, Query(false, 10, 10, 11, 11).Count);
                Assert.Equal(2, Query(true, 10, 10, 11, 10).Count);
                Assert.Equal(new[] { table }, Query(true, 11, 11, 14, 14));
                Assert.Empty(Query(true, 12, 9, 14, 14));

                Dispatch(GameSignals.OBJECT_REMOVED, wall);
                Assert.Equal(new[] { table }, Query(true, 0, 0, 20, 20));
            }
        }

        [Fact]
        public void NearestObjectKeepsToTheNameDistanceAndCondition()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // The table is not a WALL, so the item-name filter skips it. From (30, 30) the
                // walls lie at distance 5 (30, 35), 3 (33, 30) and 10 (40, 30), and results come
                // nearest first.
                Place(SceneBuilder.TABLE, 31, 30, ObjectOrientation.DOWN);
                ObjectData far = Place(SceneBuilder.WALL, 30, 35, ObjectOrientation.DOWN);
                ObjectData near = Place(SceneBuilder.WALL, 33, 30, ObjectOrientation.DOWN);
                Place(SceneBuilder.WALL, 40, 30, ObjectOrientation.DOWN);
                Assert.Equal(new[] { near, far }, Nearest(5, null));
                Assert.Equal(new[] { near }, Nearest(4, null));
                // NotAt { X = 33 } drops the near wall, leaving only the one at x = 30.
                Assert.Equal(new[] { far }, Nearest(5, new NotAt { X = 33 }));
            }
        }

        /// <summary>
        /// Collects walls near (30, 30) that are within maxDistance and, when condition is not
        /// null, meet it.
        /// </summary>
        private static IReadOnlyList<ObjectData> Nearest(int maxDistance, ICondition<ObjectData> condition)
        {
            SimpleList<ObjectData> result = new SimpleList<ObjectData>();
            ObjectUtils.ResolveNearestObject(SceneBuilder.WALL, new IntVector2(30, 30), result, condition, maxDistance);
            return result.AsReadOnly;
        }

        [Fact]
        public void ObjectCountsFollowObjectsButNotDismantleMarkers()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                ObjectData wall = Place(SceneBuilder.WALL, 10, 10, ObjectOrientation.DOWN);
                Place(SceneBuilder.WALL, 11, 10, ObjectOrientation.DOWN);
                Place(SceneBuilder.TABLE, 12, 10, ObjectOrientation.UP);
                Assert.Equal(2, ObjectCountManager.GetObjectCount(SceneBuilder.WALL));
                Assert.Equal(1, ObjectCountManager.GetObjectCount(SceneBuilder.TABLE));

                // A TASKS-layer marker with TaskType DISMANTLE that reuses the wall's TileData,
                // built directly rather than through AddObject; its add and remove must leave the
                // WALL count alone.
                ObjectData marker = ObjectData.Request(100, wall.TileData, wall.MinPos, ObjectOrientation.DOWN, TileLayers.TASKS);
                marker.Parameters = new ObjectDataParameters();
                marker.Parameters.Add("TaskType", ObjectData.DISMANTLE);
                int changes = 0;
                // Adds 1 when the wall is reported and 100 for anything else, so a final total of
                // 1 means only the wall's removal raised OBJECT_COUNT_CHANGED_AFTER_REMOVAL.
                Signal.SignalListener listener = p => changes += p.GetParameter("ObjectData") == wall ? 1 : 100;
                GameSignals.OBJECT_COUNT_CHANGED_AFTER_REMOVAL.AddListener(listener);
                Dispatch(GameSignals.OBJECT_ADDED, marker);
                Assert.Equal(2, ObjectCountManager.GetObjectCount(SceneBuilder.WALL));
                Dispatch(GameSignals.OBJECT_REMOVED, marker);
                Dispatch(GameSignals.OBJECT_REMOVED, wall);
                GameSignals.OBJECT_COUNT_CHANGED_AFTER_REMOVAL.RemoveListener(listener);

                Assert.Equal(1, ObjectCountManager.GetObjectCount(SceneBuilder.WALL));
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void ObjectClassMapperReattachesSavedInstancesByObjectId()
        {
            StringWriter text = new StringWriter();
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                DeskMapper mapper = AddMapper();
                ObjectData table = Place(SceneBuilder.TABLE, 10, 10, ObjectOrientation.DOWN);
                ObjectData wall = Place(SceneBuilder.WALL, 12, 10, ObjectOrientation.DOWN);
                // The mapper is bound to TABLE, so a wall gets no Desk, and RemoveComponent on it
                // returns null.
                Assert.Null(wall.GetComponent<Desk>());
                Assert.Null(wall.RemoveComponent<Desk>());
                Assert.Same(table, table.GetComponent<Desk>().ObjectData);
                table.GetComponent<Desk>().Uses = 3;

                using (XmlWriter writer = XmlWriter.Create(text))
                {
                    writer.WriteStartElement("Desks");
                    mapper.Serialize(writer);
                    writer.WriteEndElement();
                }

                // Serialization is done before removal; removing the table detaches its Desk.
                Dispatch(GameSignals.OBJECT_REMOVED, table);
                Assert.Null(table.GetComponent<Desk>());
            }

            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // The restored Uses is expected on the first table placed in the fresh scene,
                // which must get the id the saved table had. A second table gets a new Desk with
                // Uses 0.
                AddMapper().Deserialize(SimpleXmlReader.Read(text.ToString()).Children[0]);
                ObjectData table = Place(SceneBuilder.TABLE, 10, 10, ObjectOrientation.DOWN);
                Assert.Equal(3, table.GetComponent<Desk>().Uses);
                Assert.Equal(table.ObjectId, table.GetComponent<Desk>().ObjectId);
                Assert.Equal(0, Place(SceneBuilder.TABLE, 14, 10, ObjectOrientation.DOWN).GetComponent<Desk>().Uses);
            }
        }

        /// <summary>
        /// The GameObject is kept inactive while the component is added, so Unity defers Awake and
        /// OnEnable until objectName has been set and the object is activated.
        /// </summary>
        private static DeskMapper AddMapper()
        {
            GameObject mapperObject = new GameObject("DeskMapper");
            mapperObject.SetActive(false);
            DeskMapper mapper = mapperObject.AddComponent<DeskMapper>();
            SceneBuilder.SetField(mapper, "objectName", SceneBuilder.TABLE);
            mapperObject.SetActive(true);
            return mapper;
        }

        [Fact]
        public void RotatedShelfBoundsAndTilesAgreeInEveryOrientation()
        {
            // Per orientation: size, image rectangle, first image tile, occupied cells (offsets from MinPos)
            var cases = new (ObjectOrientation, int, int, int[], int[], int[])[]
            {
                (ObjectOrientation.DOWN, 3, 2, new[] { 0, 0, 1, 1 }, new[] { 0, 1 }, new[] { 0, 0, 1, 0, 2, 0 }),
                (ObjectOrientation.UP, 3, 2, new[] { 1, 0, 2, 1 }, new[] { 1, 0 }, new[] { 0, 1, 1, 1, 2, 1 }),
                (ObjectOrientation.LEFT, 2, 3, new[] { 0, 1, 1, 2 }, new[] { 0, 1 }, new[] { 0, 0, 0, 1, 0, 2 }),
                (ObjectOrientation.RIGHT, 2, 3, new[] { 0, 0, 1, 1 }, new[] { 0, 0 }, new[] { 1, 0, 1, 1, 1, 2 }),
            };

            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // Shelves are 5 tiles apart in x, more than the widest rotated size of 3, so no
                // two of them overlap.
                int x = 10;
                foreach (var (orientation, width, height, image, first, occupied) in cases)
                {
                    ObjectData shelf = Place(SceneBuilder.SHELF, x, 20, orientation);
                    Assert.Equal(width, shelf.RotatedLayout.Width);
                    Assert.Equal(height, shelf.RotatedLayout.Height);
                    // Envelopes are inclusive: DOWN at x = 10 spans (10, 20) to (12, 21).
                    Assert.Equal(new Envelope(x, 20, x + width - 1, 20 + height - 1), Box(shelf.Rectangle));
                    Assert.Equal(new Envelope(x + image[0], 20 + image[1], x + image[2], 20 + image[3]), Box(shelf.ImageRectangle));
                    Assert.Equal(new IntVector2(x + first[0], 20 + first[1]), shelf.FirstImageTile.Position);

                    // The bounding box has 6 tiles, but only the 3 listed in occupied may hold the
                    // shelf on the OBJECTS layer.
                    int items = 0;
                    for (int dx = 0; dx < width; ++dx)
                    {
                        for (int dy = 0; dy < height; ++dy)
                        {
                            items += scene.TileGrid.GetTile(x + dx, 20 + dy).GetItem(TileLayers.OBJECTS) != null ? 1 : 0;
                        }
                    }

                    // occupied holds flat (dx, dy) pairs, hence the step of 2.
                    for (int i = 0; i < occupied.Length; i += 2)
                    {
                        Assert.NotNull(scene.TileGrid.GetTile(x + occupied[i], 20 + occupied[i + 1]).GetItem(TileLayers.OBJECTS));
                    }

                    Assert.Equal(3, items);
                    x += 5;
                }
            }
        }
    }
}
