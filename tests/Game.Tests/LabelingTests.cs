/*
 * Tests the room and connection flood fills on the tile grid, and the copying of tile state onto
 * per-cell ECS entities, inside a SceneBuilder test scene. Each test builds a scene and places
 * walls, doors or a zone through the game's own calls. It then advances frames with RunFrames so
 * the labelling and copying systems run before anything is checked. StartLabeling dispatches
 * DESERIALIZATION_DONE and then runs FILL_FRAMES frames, which the tests treat as enough for a
 * complete fill. Tile labels are read from Tile objects, while cell state is read through Cell
 * from the entity buffer held by the grid entity.
 */
using Common.Math;
using Common.Query;
using CommonEcs;
using Example;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LabelingTests
    {
        // A 5x5 ring of walls at (20, 20)-(24, 24) whose tile (22, 20) is left open
        private const int MIN = 20;
        /// <summary>
        /// X of the one ring tile on the bottom row (y = MIN) that BuildRingWithGap leaves open;
        /// tests close it with a wall or a door.
        /// </summary>
        private const int GAP_X = 22;
        /// <summary>
        /// Frames given to a full flood fill; the tests expect labels as far away as (209, 119) to
        /// be set within this many frames.
        /// </summary>
        private const int FILL_FRAMES = 12;

        private static void Place(string itemId, int x, int y)
        {
            ObjectUtils.AddObject(itemId, new IntVector2(x, y), ObjectOrientation.DOWN);
        }

        /// <summary>
        /// Walls every border tile of the 5x5 square from (MIN, MIN) to (MIN + 4, MIN + 4) except
        /// (GAP_X, MIN). For example i = 2, j = 0 gives (22, 20), which is skipped, so 16 - 1 = 15
        /// walls are placed and the ring is open.
        /// </summary>
        private static void BuildRingWithGap()
        {
            for (int i = 0; i < 5; ++i)
            {
                for (int j = 0; j < 5; ++j)
                {
                    bool ring = i == 0 || j == 0 || i == 4 || j == 4;
                    if (ring && !(MIN + i == GAP_X && j == 0))
                    {
                        Place(SceneBuilder.WALL, MIN + i, MIN + j);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the item on the given layer by dispatching OBJECT_REMOVED with its ObjectData.
        /// Parameters are cleared first so no value from an earlier dispatch of the shared signal
        /// is carried along.
        /// </summary>
        private static void Remove(Tile tile, string layer)
        {
            GameSignals.OBJECT_REMOVED.ClearParameters();
            GameSignals.OBJECT_REMOVED.AddParameter("ObjectData", tile.GetItem(layer).ObjectData);
            GameSignals.OBJECT_REMOVED.Dispatch();
        }

        private static void StartLabeling(SceneBuilder scene)
        {
            GameSignals.DESERIALIZATION_DONE.Dispatch();
            scene.RunFrames(FILL_FRAMES);
        }

        /// <summary>
        /// The query takes both the room label and its timestamp, so a tile whose timestamp belongs
        /// to an earlier fill may be judged differently from a fresh one.
        /// </summary>
        private static bool IsIndoor(Tile tile)
        {
            return GameQueries.IS_INDOOR.Execute(new IsIndoor(tile.RoomLabel, tile.RoomLabelTimestamp));
        }

        /// <summary>
        /// Asks about the timestamp alone; the tests see this go false one frame after the ring is
        /// closed and true again after FILL_FRAMES more frames.
        /// </summary>
        private static bool IsSync(Tile tile)
        {
            return GameQueries.IS_ROOM_LABELING_SYNC.Execute(new IsRoomLabelingSync(tile.RoomLabelTimestamp));
        }

        /// <summary>
        /// The grid entity's EntityBufferElement buffer is laid out row by row, so cell (x, y) is
        /// at index y * columns + x; for example (22, 23) on a 210-column grid is index 23 * 210 +
        /// 22 = 4852.
        /// </summary>
        private static T Cell<T>(int x, int y) where T : struct, IComponentData
        {
            EntityManager entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            Entity grid = GameQueries.GET_GRID_ENTITY.Execute().Value;
            int columns = entityManager.GetComponentData<Grid2D>(grid).columnCount;
            return entityManager.GetComponentData<T>(entityManager.GetBuffer<EntityBufferElement>(grid)[y * columns + x].entity);
        }

        /// <summary>
        /// The ring is closed with a wall before labelling starts, so the first fill already sees a
        /// sealed room: outside tiles get label 1, walls get 0 and the inside gets a different
        /// non-zero label.
        /// </summary>
        [Fact]
        public void ConnectionLabelsFillTheGridOverFramesAndTheFKeyTogglesTheirViews()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                BuildRingWithGap();
                Place(SceneBuilder.WALL, GAP_X, MIN);
                StartLabeling(scene);

                Tile outside = scene.TileGrid.GetTile(0, 0);
                Tile farOutside = scene.TileGrid.GetTile(209, 119);
                Tile inside = scene.TileGrid.GetTile(MIN + 2, MIN + 2);
                Assert.Equal(1, outside.ConnectionLabel);
                Assert.Equal(0, scene.TileGrid.GetTile(MIN, MIN).ConnectionLabel);
                Assert.NotEqual(0, inside.ConnectionLabel);
                Assert.True(TileUtils.CanReachByConnection(outside, farOutside));
                Assert.False(TileUtils.CanReachByConnection(outside, inside));

                // GameObject.Find only returns active objects, so after F and one frame the
                // connection view is either gone or deactivated.
                Assert.Equal("1", GameObject.Find("TileConnectionText").GetComponent<TextMesh>().text);
                Input.SetKeyDown(KeyCode.F);
                scene.RunFrames(1);
                Assert.Null(GameObject.Find("TileConnectionView"));
            }
        }

        /// <summary>
        /// A door in the gap seals the ring for room labels; the inside tile is synced and indoors
        /// while (22, 19), just below the door, is not.
        /// </summary>
        [Fact]
        public void RoomLabelsMarkEnclosedRoomsIndoorsAndReachTheCellEntities()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                BuildRingWithGap();
                Place(SceneBuilder.DOOR, GAP_X, MIN);
                StartLabeling(scene);

                Tile inside = scene.TileGrid.GetTile(MIN + 1, MIN + 3);
                Tile outside = scene.TileGrid.GetTile(MIN + 2, MIN - 1);
                Assert.True(IsSync(inside));
                Assert.True(IsIndoor(inside));
                Assert.False(IsIndoor(outside));

                // The cell entity's RoomLabel must carry the same label and timestamp as the Tile,
                // which shows the copy reached the ECS side within the fill frames.
                RoomLabel cellLabel = Cell<RoomLabel>(inside.Position.x, inside.Position.y);
                Assert.Equal(inside.RoomLabel, cellLabel.label);
                Assert.Equal(inside.RoomLabelTimestamp, cellLabel.timestamp);
            }
        }

        [Fact]
        public void PlacedWallReachesItsCellEntityAsPhysicalBlocker()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                Place(SceneBuilder.WALL, 7, 9);
                // Placement updates the Tile at once, but the cell entity only after the next
                // frame has run.
                Assert.False(Cell<TileAsStruct>(7, 9).Contains(TileAsStruct.HAS_PHYSICAL_BLOCKER));
                scene.RunFrames(1);

                TileAsStruct cell = Cell<TileAsStruct>(7, 9);
                Assert.True(cell.Contains(TileAsStruct.HAS_PHYSICAL_BLOCKER));
                Assert.True(cell.Contains(TileAsStruct.HAS_STUDENT_BLOCKER));
                // No zone covers (7, 9), so the cell carries the gender index of Gender.ANY.
                Assert.Equal(Gender.ANY.Index, cell.zoneGenderIndex);
            }
        }

        [Fact]
        public void ClosingAndOpeningAWallRefloodsAndDividersKeepTheirLabels()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // Labelling starts on an empty grid and the ring is built afterwards, so the
                // re-fill is triggered by placement rather than by DESERIALIZATION_DONE.
                StartLabeling(scene);
                BuildRingWithGap();
                scene.RunFrames(FILL_FRAMES);

                Tile outside = scene.TileGrid.GetTile(0, 0);
                Tile inside = scene.TileGrid.GetTile(MIN + 2, MIN + 2);
                Tile gap = scene.TileGrid.GetTile(GAP_X, MIN);
                Assert.False(IsIndoor(inside));
                Assert.True(TileUtils.CanReachByConnection(outside, inside));

                // A lone wall encloses nothing: no re-flood
                Tile nextToLone = scene.TileGrid.GetTile(101, 100);
                // A wall at (100, 100) encloses no area, so the neighbouring tile's timestamp must
                // stay the same after a frame.
                int timestamp = nextToLone.RoomLabelTimestamp;
                Place(SceneBuilder.WALL, 100, 100);
                scene.RunFrames(1);
                Assert.Equal(timestamp, nextToLone.RoomLabelTimestamp);

                // Walling the gap seals the room: one frame later the inside tile is out of sync,
                // and after FILL_FRAMES it is synced, indoors and cut off from the outside.
                Place(SceneBuilder.WALL, GAP_X, MIN);
                scene.RunFrames(1);
                Assert.False(IsSync(inside));
                scene.RunFrames(FILL_FRAMES);
                Assert.True(IsSync(inside));
                Assert.True(IsIndoor(inside));
                Assert.False(IsIndoor(outside));
                Assert.False(TileUtils.CanReachByConnection(outside, inside));

                // Removing the gap wall reopens the ring, so the inside is again outdoors and
                // reachable.
                Remove(gap, TileLayers.STRUCTURES);
                scene.RunFrames(FILL_FRAMES);
                Assert.False(IsIndoor(inside));
                Assert.True(TileUtils.CanReachByConnection(outside, inside));

                // A door divides rooms but not connections; dividers are labelled 0 and count as indoors
                Place(SceneBuilder.DOOR, GAP_X, MIN);
                scene.RunFrames(FILL_FRAMES);
                Assert.True(IsIndoor(inside));
                Assert.True(TileUtils.CanReachByConnection(outside, inside));
                Assert.Equal(0, gap.RoomLabel);
                Assert.NotEqual(0, gap.ConnectionLabel);
                Assert.True(IsIndoor(gap));
                // A wall, unlike the door, is 0 in both labels, so it blocks connections as well
                // as rooms.
                Tile wall = scene.TileGrid.GetTile(MIN, MIN);
                Assert.Equal(0, wall.RoomLabel);
                Assert.Equal(0, wall.ConnectionLabel);
            }
        }

        [Fact]
        public void ZoneTilesReachTheirCellsFiftyAFrameWithStaffOnlyAndGender()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // The ZoneStaticData returned for ENTER_EXIT is changed in place before the zone
                // is added, so the zone's cells are expected to carry STAFF_ONLY.
                IQueryRequest request = QuerySystem.Start("GetZoneStaticData");
                request.AddParameter("ZoneType", ZoneType.ENTER_EXIT.Id);
                QuerySystem.Complete<ZoneStaticData>(request).StaffOnly = true;
                Zone zone = scene.AddZone(ZoneType.ENTER_EXIT.Id, 1, new IntVector2(40, 40), new IntVector2(49, 45));
                zone.GenderIndex = Gender.FEMALE.Index;

                // Counts zone cells whose entity has both STAFF_ONLY and the FEMALE gender index
                // set.
                int CountMirrored()
                {
                    int count = 0;
                    foreach (IntVector2 position in zone.Positions)
                    {
                        TileAsStruct cell = Cell<TileAsStruct>(position.x, position.y);
                        if (cell.Contains(TileAsStruct.STAFF_ONLY) && cell.zoneGenderIndex == Gender.FEMALE.Index)
                        {
                            ++count;
                        }
                    }
                    return count;
                }

                scene.RunFrames(1);
                // The zone spans (40, 40) to (49, 45), 10 x 6 = 60 tiles; 50 are copied after the
                // first frame and all 60 after the second.
                Assert.Equal(50, CountMirrored());
                scene.RunFrames(1);
                Assert.Equal(60, CountMirrored());
                // (50, 45) lies one column past the zone, so its cell must stay untouched.
                Assert.False(Cell<TileAsStruct>(50, 45).Contains(TileAsStruct.STAFF_ONLY));

                // Both costs fit 10 per straight step and 14 per diagonal step: (0,0) to (3,1) is
                // 14 + 2 * 10 = 34, and (5,5) to (4,1) is dx 1, dy 4, so 14 + 3 * 10 = 44.
                TileAsStructHeuristicCalculator calculator = new TileAsStructHeuristicCalculator();
                Assert.Equal(34f, calculator.ComputeCost(new int2(0, 0), new int2(3, 1)));
                Assert.Equal(44f, calculator.ComputeCost(new int2(5, 5), new int2(4, 1)));
            }
        }
    }
}
