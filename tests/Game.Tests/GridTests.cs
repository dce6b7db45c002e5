/*
 * Checks the world grid built from the Unity grid, the tile grid on top of it, and the code that
 * uses them. The world is 210 columns by 120 rows, centred on the origin, and the lot bounds set
 * through SceneBuilder.SetField decide what counts as inside the map. Path tests pass Walls, which
 * serves as both the reachability and the goal test for the A* search. Other tests cover tile
 * items and flags, the build rules per layer, GOAP actions that pick positions, and the tile
 * object pool.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Example;
using GoapBrain;
using ShadowStar.AStar;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Blocks only the tiles in its set, allows every step between open tiles, weighs steps
        /// with the shared heuristic cost calculator and takes a single tile as the goal.
        /// </summary>
        private sealed class Walls : Reachability<Tile>, GoalIdentifier<Tile>
        {
            public readonly HashSet<Tile> Tiles = new HashSet<Tile>();
            public Tile Goal;

            public bool IsReachable(Tile position) => !Tiles.Contains(position);
            public bool IsReachable(Tile from, Tile to) => true;
            public float GetWeight(Tile from, Tile to) => TileHeuristicCostCalculator.GetInstance().ComputeCost(from, to);
            public bool IsGoal(Tile position) => position == Goal;

            /// <summary>
            /// The path leaves out the start. Starting from the start tile, each entry must lie one
            /// tile from the one before and avoid every wall, and the last entry must be Goal.
            /// </summary>
            public void AssertWalkable(Tile start, AStarPath<Tile> path)
            {
                Assert.True(path.Reachable);
                var previous = start;
                for (int i = 0; i < path.Count; ++i)
                {
                    Assert.Equal(1, TileUtils.TravelDistance(previous.Position, path.Get(i).Position));
                    Assert.DoesNotContain(path.Get(i), Tiles);
                    previous = path.Get(i);
                }
                Assert.Same(Goal, previous);
            }
        }

        [Fact]
        public void WorldGridPreparesCellsFromTheUnityGrid()
        {
            int prepared = 0;
            Signal.SignalListener listener = parameters => prepared++;
            // Subscribed before Build because the cells are prepared while the scene is built, and
            // removed straight after so the static signal keeps no listener.
            GameSignals.GRID_CELLS_PREPARED.AddListener(listener);
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                GameSignals.GRID_CELLS_PREPARED.RemoveListener(listener);
                var world = scene.WorldGrid;
                Assert.Equal(1, prepared);
                Assert.Equal(210 * 120, world.CellCount);

                // Cells are stored row by row, so index 3 x 210 + 7 = 637 is column 7, row 3. With
                // half sizes of 105 and 60 cells, its centre is (7 - 105 + 0.5, 3 - 60 + 0.5) =
                // (-97.5, -56.5) cells.
                var cell = world.GetAt(3 * 210 + 7);
                float size = cell.width;
                var center = new Vector3(-97.5f * size, -56.5f * size, 0);
                Assert.Equal(center, cell.centerWorldPosition);
                Assert.Equal(center, world.GetTileCenterWorldPosition(7, 3));
                // A point 0.4 cell off the centre on both axes still snaps back to that centre.
                Assert.Equal(center, world.GetCellCenterAtPosition(center + new Vector3(0.4f * size, -0.4f * size, 0)));
                // A point just inside the top-right corner still belongs to column 7, row 3.
                Assert.Equal(new Vector2Int(7, 3), world.GetWorldCoordinate(cell.topRightWorldPosition - new Vector3(0.01f, 0.01f, 0)));
                Assert.Equal(210 * size, world.WorldSize.x, 3);
                Assert.Equal(120 * size, world.WorldSize.y, 3);
            }
        }

        [Fact]
        public void TileGridMakesTilesAndAnswersItsQueriesAndSignals()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                var grid = scene.TileGrid;
                Assert.Same(grid, QuerySystem.Query<TileGrid>("GetTileGrid"));
                var tile = TileUtils.ResolveTile(12, 34);
                Assert.Same(tile, TileUtils.ResolveTile(tile.Cell.centerWorldPosition));

                var free = grid.GetTile(3, 4);
                // i % ColumnCount is the column and i / ColumnCount the row. Every tile except
                // (3,4) gets a blocker, so the random unblocked query can only answer with that
                // tile.
                for (int i = 0; i < grid.ColumnCount * grid.RowCount; ++i)
                {
                    var each = grid.GetTile(i % grid.ColumnCount, i / grid.ColumnCount);
                    if (each != free)
                    {
                        each.AddFlag(TileItemLayout.PHYSICAL_BLOCKER);
                    }
                }
                Assert.Same(free, QuerySystem.Query<Tile>("GetRandomUnblockedTile"));

                // Tile (12,34) was blocked by the loop, and CLEAR_TILES removes its blocker.
                GameSignals.CLEAR_TILES.Dispatch();
                Assert.False(tile.HasPhysicalBlocker);
            }
        }

        [Fact]
        public void LookUpsOutsideTheGridOrLotFindNoTileAndCappingStopsAtTheLotEdge()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                var grid = scene.TileGrid;
                Assert.Null(grid.GetTile(210, 0));
                Assert.False(TileUtils.MatchTile(grid.GetTileAsOption(-1, 5), tile => true));
                // A missing tile makes MatchTile give false for a bool matcher and null for one
                // that maps the tile to its grid.
                Assert.Null(TileUtils.MatchTile(TileUtils.ResolveTileAsOption(new Vector3(0, 61, 0)), tile => tile.Grid));

                // Each of the four signals must make the grid reread the lot bounds. maxX moves up
                // by one per pass, from 150 to 153, so a stale bound would put the edge one column
                // off. Tile (maxX, 80) is inside, column maxX + 1 is not, and capping a far point
                // gives that corner tile.
                Signal[] rereads = { GameSignals.BOUGHT_LAND, GameSignals.DAY_CHANGED, GameSignals.DESERIALIZATION_STARTED, GameSignals.DESERIALIZATION_DONE };
                for (int i = 0; i < rereads.Length; ++i)
                {
                    int maxX = 150 + i;
                    SceneBuilder.SetField(scene.Lot, "maxPosX", maxX);
                    SceneBuilder.SetField(scene.Lot, "maxPosY", 80);
                    rereads[i].Dispatch();
                    var beyondLot = grid.GetTile(maxX + 1, 10).Cell.centerWorldPosition;
                    Assert.False(grid.IsInsideMap(beyondLot));
                    Assert.True(TileUtils.IsInsideMap(grid.GetTile(maxX, 80)));
                    Assert.Null(grid.ResolveTileAtWorld(beyondLot));
                    Assert.Same(grid.GetTile(maxX, 80), grid.ResolveTileAtWorldWithCapping(new Vector3(500, 500, 0)));
                }
            }
        }

        [Fact]
        public void PathsGoRoundTheCallersWallAndNoneReachesAWalledInGoal()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                var grid = scene.TileGrid;
                var start = grid.GetTile(45, 15);
                var walls = new Walls { Goal = grid.GetTile(55, 16) };
                for (int y = 5; y <= 30; ++y)
                {
                    walls.Tiles.Add(grid.GetTile(50, y));
                }
                var path = new AStarPath<Tile>();

                TileUtils.ResolvePath(path, start, walls.Goal, walls);
                walls.AssertWalkable(start, path);
                // With diagonal steps counting as one, the shortest way passes under the wall
                // through row 4: 11 steps from (45,15) to (50,4), then 12 to (55,16), 23 in all.
                // ResolvePath is held only to that lower bound, while the goal-identifier search
                // below must hit it exactly.
                Assert.True(path.Count >= 23);
                TileUtils.ResolvePathWithGoalIdentifier(path, start, walls, Option<Reachability<Tile>>.Some(walls));
                walls.AssertWalkable(start, path);
                Assert.Equal(23, path.Count);
                // With no start tile, the call returns false.
                Assert.False(TileUtils.ResolvePathWithGoalIdentifierWithTileOption(Option<Tile>.NONE, path, walls));

                walls.Goal = grid.GetTile(100, 60);
                for (int i = -2; i <= 2; ++i)
                {
                    // Rows 58 and 62 and columns 98 and 102 close a 5 by 5 ring round (100,60),
                    // cutting the goal off.
                    walls.Tiles.UnionWith(new[] { grid.GetTile(100 + i, 58), grid.GetTile(100 + i, 62), grid.GetTile(98, 60 + i), grid.GetTile(102, 60 + i) });
                }
                TileUtils.ResolvePath(path, start, walls.Goal, walls);
                Assert.False(path.Reachable);
                Assert.Equal(0, path.Count);
                // The call returns true although the goal is unreachable, so callers must read
                // path.Reachable, not just the result.
                Assert.True(TileUtils.ResolvePathWithGoalIdentifierWithTileOption(Option<Tile>.Some(start), path, walls, walls));
                Assert.False(path.Reachable);
            }
        }

        /// <summary>
        /// Items on the OBJECTS, FLOOR and TASKS layers set the tile's flags, and removing one
        /// recomputes the flags from what is left. The top task item changes as tasks are removed.
        /// </summary>
        [Fact]
        public void TileKeepsItemsByLayerAndAsTasksAndRecomputesFlags()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                var tile = scene.TileGrid.GetTile(20, 20);
                var table = TileUtils.ResolveStaticData(SceneBuilder.TABLE);
                var buildWall = SceneBuilder.NewItem("BuildWall", TileLayers.TASKS, new[,] { { 0 } });
                buildWall.WorkerTask = true;
                buildWall.SetProperty("BuildItem", SceneBuilder.WALL);

                var tableItem = TileItemPool.Request(table, ObjectOrientation.DOWN, 20, 20, 20, 20);
                tableItem.SetFlags(TileItemLayout.STUDENT_BLOCKER | TileItemLayout.PHYSICAL_BLOCKER);
                tile.Add(tableItem);
                var floorTask = TileItemPool.Request(table, ObjectOrientation.DOWN, 20, 20, 20, 20, TileLayers.FLOOR, true);
                tile.Add(floorTask);
                var wallTask = TileItemPool.Request(buildWall, ObjectOrientation.DOWN, 20, 20, 20, 20, TileLayers.TASKS, true);
                wallTask.SetFlags(TileItemLayout.NO_FLOOR);
                tile.Add(wallTask);

                Assert.True(TileUtils.HasObjectOnTile(Option<Tile>.Some(tile), SceneBuilder.TABLE));
                Assert.True(tile.HasPhysicalBlocker && tile.HasStudentBlocker && tile.HasFlag(TileItemLayout.NO_FLOOR));
                Assert.Same(wallTask, tile.GetTopTaskItem());

                // The wall task is named by the STRUCTURES layer, not TASKS where it was
                // requested, plus its id. NO_FLOOR goes with it, and the floor task is now on top.
                tile.RemoveTask(TileLayers.STRUCTURES, "BuildWall");
                Assert.False(tile.HasFlag(TileItemLayout.NO_FLOOR));
                Assert.Same(floorTask, tile.GetTopTaskItem());
                tile.Remove(TileLayers.OBJECTS, SceneBuilder.TABLE);
                Assert.False(tile.HasPhysicalBlocker || tile.HasStudentBlocker);

                // A blocker flag set directly on the tile, beside a wall item, survives the
                // removal of the floor task, after which no task is left.
                tile.Add(TileItemPool.Request(TileUtils.ResolveStaticData(SceneBuilder.WALL), ObjectOrientation.DOWN, 20, 20, 20, 20));
                tile.AddFlag(TileItemLayout.STUDENT_BLOCKER);
                tile.RemoveTask(TileLayers.FLOOR, SceneBuilder.TABLE);
                Assert.True(tile.HasStudentBlocker);
                Assert.Null(tile.GetTopTaskItem());
            }
        }

        [Fact]
        public void CanBuildFollowsTheLayerRules()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                var grid = scene.TileGrid;
                // Puts one item of the given layer and id on tile (x, 30), each case in its own
                // column, with ObjectData attached. Only TASKS-layer items count as worker tasks,
                // and each item carries WALL as its BuildItem.
                Tile With(int x, string layer, string id = "Any", bool task = false)
                {
                    var tile = grid.GetTile(x, 30);
                    var data = SceneBuilder.NewItem(id, layer, new[,] { { 0 } });
                    data.WorkerTask = layer == TileLayers.TASKS;
                    data.SetProperty("BuildItem", SceneBuilder.WALL);
                    var item = TileItemPool.Request(data, ObjectOrientation.DOWN, x, 30, x, 30, layer, task);
                    item.ObjectData = ObjectData.Request(x, data, tile.Position, ObjectOrientation.DOWN, layer);
                    tile.Add(item);
                    return tile;
                }

                Assert.True(TileLayers.CanBuild(TileLayers.OBJECTS, grid.GetTile(0, 30)));
                // A mounted object needs a wall, as the case at column 6 shows.
                Assert.False(TileLayers.CanBuild(TileLayers.MOUNTED_OBJECTS, grid.GetTile(0, 30)));
                Assert.False(TileLayers.CanBuild(TileLayers.OUTLINE, With(1, TileLayers.LOT_RESTRICTION)));
                Assert.False(TileLayers.CanBuild(TileLayers.ZONES, With(2, TileLayers.ROAD)));

                var noFloor = With(3, TileLayers.VEGETATION);
                noFloor.AddFlag(TileItemLayout.NO_FLOOR);
                Assert.False(TileLayers.CanBuild(TileLayers.FLOOR, noFloor));

                var withObject = With(4, TileLayers.OBJECTS);
                Assert.False(TileLayers.CanBuild(TileLayers.STRUCTURES, withObject));
                Assert.False(TileLayers.CanBuild(TileLayers.OBJECTS, withObject));

                var withWall = With(6, TileLayers.STRUCTURES);
                Assert.True(TileLayers.CanBuild(TileLayers.STRUCTURES, withWall));
                Assert.True(TileLayers.CanBuild(TileLayers.MOUNTED_OBJECTS, withWall));
                Assert.False(TileLayers.CanBuild(TileLayers.OBJECTS, withWall));

                // A pending BuildWall task leaves room for a structure. A STRUCTURES item marked
                // as a task blocks one, unlike the plain wall at column 6.
                Assert.True(TileLayers.CanBuild(TileLayers.STRUCTURES, With(7, TileLayers.TASKS, "BuildWall", true)));
                Assert.False(TileLayers.CanBuild(TileLayers.STRUCTURES, With(8, TileLayers.STRUCTURES, "Wall", true)));

                // Whether an item on the ITEMS layer blocks objects depends on its id.
                Assert.False(TileLayers.CanBuild(TileLayers.OBJECTS, With(9, TileLayers.ITEMS, "TrashBag")));
                Assert.True(TileLayers.CanBuild(TileLayers.OBJECTS, With(10, TileLayers.ITEMS, "Book")));
            }
        }

        [Fact]
        public void GoapActionsAnswerFromTheGridAndTheLot()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                var agent = new GoapAgent();
                // Exits sit on row 10, at column 0 for direction 0 and column 209 for direction 1;
                // the outside positions lie one column further out, at -1 and 210.
                for (int direction = 0; direction <= 1; ++direction)
                {
                    var exit = new IntVector2(direction == 0 ? 0 : 209, 10);
                    var exitAction = new GetExitTilePosition { horizontalDirection = new NamedInt { Value = direction }, result = new NamedIntVector2() };
                    Assert.Equal(GoapResult.SUCCESS, exitAction.Start(agent));
                    Assert.Equal(exit, exitAction.result.Value);

                    var outsideAction = new GetOutsideMapPosition { horizontalDirection = exitAction.horizontalDirection, result = new NamedVector3() };
                    Assert.Equal(GoapResult.SUCCESS, outsideAction.Start(agent));
                    Assert.False(scene.TileGrid.IsInsideMap(outsideAction.result.Value));
                    Assert.Equal(new Vector2Int(direction == 0 ? -1 : 210, 10), scene.WorldGrid.GetWorldCoordinate(outsideAction.result.Value));
                }

                var tile = scene.TileGrid.GetTile(30, 40);
                var randomAction = new GetTileRandomWorldPosition { tilePosition = new NamedIntVector2(), result = new NamedVector3() };
                randomAction.tilePosition.Value = tile.Position;
                Assert.Equal(GoapResult.SUCCESS, randomAction.Start(agent));
                Assert.True(tile.Contains(randomAction.result.Value));

                // worldPosition is the same object as randomAction.result, so setting its Value
                // below changes what both actions see.
                var coordinateAction = new GetCoordinateAtWorld { worldPosition = randomAction.result, result = new NamedIntVector2() };
                Assert.Equal(GoapResult.SUCCESS, coordinateAction.Start(agent));
                Assert.Equal(tile.Position, coordinateAction.result.Value);
                coordinateAction.worldPosition.Value = new Vector3(-106, 0, 0);
                // A point the test expects to lie off the grid makes the action fail.
                Assert.Equal(GoapResult.FAIL, coordinateAction.Start(agent));
            }
        }

        /// <summary>
        /// A factory registered under "Sample" backs the pool. A second request while the first
        /// object is in use gives a new one, and recycling through its SwarmItem deactivates it and
        /// hands it back on the next request.
        /// </summary>
        [Fact]
        public void TileObjectPoolRecyclesNamedInstances()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                scene.TilePrefabs.AddFactory("Sample", () => new GameObject("Sample"));
                var first = TileObjectPool.RequestTileObject("Sample");
                Assert.NotSame(first, TileObjectPool.RequestTileObject("Sample"));

                first.GetComponent<SwarmItem>().Recycle();
                Assert.False(first.activeSelf);
                Assert.Same(first, TileObjectPool.RequestTileObject("Sample"));
                Assert.True(first.activeSelf);
            }
        }
    }
}
