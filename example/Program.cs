/*
 * Builds a scene and runs checks on it, printing one console line each: a tile path search, object
 * placement with spatial lookup and per-type counts, character slots, sprite and animated views, a
 * class zone's requirement check, and indoor labeling of a walled room. Frames are run after
 * signals and additions and before the values that depend on them are read. The using block
 * disposes the scene at the end.
 */
using System;
using System.Linq;
using Common;
using Common.Math;
using Game;
using ShadowStar.AStar;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                Console.WriteLine("Tiles: " + scene.TileGrid.ColumnCount + " x " + scene.TileGrid.RowCount + " (" + scene.WorldGrid.CellCount + " cells)");
                AStarPath<Tile> path = new AStarPath<Tile>();
                // Finds a path from tile (0, 0) to tile (40, 25) into path; its Count is printed
                // as the step count.
                TileUtils.ResolvePath(path, TileUtils.ResolveTile(0, 0), TileUtils.ResolveTile(40, 25), null);
                Console.WriteLine("Path (0, 0) -> (40, 25): " + path.Count + " steps");

                // Dispatched before the ten frames run, so anything reacting to it can do so
                // before the price and finance lists are read.
                GameSignals.DESERIALIZATION_DONE.Dispatch();
                scene.RunFrames(10);
                Console.WriteLine("Table price " + TileItemStaticData.Resolve(SceneBuilder.TABLE).Price + "; water cost: " + string.Join(", ", GameQueries.GET_OBJECT_NAMES_WITH_WATER_FINANCE.Execute()) + "; electricity cost: " + string.Join(", ", GameQueries.GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE.Execute()));

                ObjectUtils.AddObject(SceneBuilder.WALL, new IntVector2(10, 10), ObjectOrientation.DOWN);
                ObjectUtils.AddObject(SceneBuilder.WALL, new IntVector2(11, 10), ObjectOrientation.DOWN);
                ObjectUtils.AddObject(SceneBuilder.TABLE, new IntVector2(12, 12), ObjectOrientation.LEFT);
                SimpleList<ObjectData> objects = new SimpleList<ObjectData>();
                // Collects objects overlapping the rectangle built from 0, 0, 20, 20, which takes
                // in the positions (10, 10) to (12, 12) just used.
                ObjectUtils.GetObjectsOverlappingRectangle(new RTree.Rectangle(0, 0, 20, 20), objects);
                Console.WriteLine("Objects: " + string.Join(", ", objects.AsReadOnly) + "; walls " + ObjectCountManager.GetObjectCount(SceneBuilder.WALL) + ", tables " + ObjectCountManager.GetObjectCount(SceneBuilder.TABLE));

                ObjectUtils.AddObject(SceneBuilder.CHAIR, new IntVector2(14, 12), ObjectOrientation.DOWN);
                ObjectUtils.AddObject(SceneBuilder.BENCH, new IntVector2(12, 15), ObjectOrientation.UP);
                // Counts the tiles of the 20 by 20 block at the origin that have a character slot:
                // i % 20 is the column and i / 20 the row, so i = 45 checks (5, 2).
                Console.WriteLine("Character slots: " + Enumerable.Range(0, 400).Count(i => CharacterSlotManager.GET_CHARACTER_SLOT_AT_TILE_POSITION.Execute(new IntVector2(i % 20, i / 20)) != null));

                ObjectUtils.AddObject("Poster", new IntVector2(30, 30), ObjectOrientation.DOWN);
                ObjectUtils.AddObject("Fountain", new IntVector2(32, 30), ObjectOrientation.DOWN);
                scene.RunFrames(2);
                Sprite poster = TileUtils.ResolveTile(30, 30).GetItem(TileLayers.OBJECTS).View.GetComponent<SpriteRenderer>().sprite;
                AnimatedObjectTileItemView fountain = (AnimatedObjectTileItemView)TileUtils.ResolveTile(32, 30).GetItem(TileLayers.OBJECTS).View;
                Console.WriteLine("Views: poster texture " + poster.texture.width + "x" + poster.texture.height + "; fountain quad at (" + fountain.QuadGameObject.transform.position.x + ", " + fountain.QuadGameObject.transform.position.y + "), playing " + fountain.IsPlaying);

                Zone classZone = scene.AddZone(ZoneType.CLASS.Id, 1, new IntVector2(50, 50), new IntVector2(55, 54));
                // Runs for x = 51 and x = 53 only, placing two tables inside the zone from (50,
                // 50) to (55, 54).
                for (int x = 51; x <= 53; x += 2)
                {
                    ObjectUtils.AddObject(SceneBuilder.TABLE, new IntVector2(x, 51), ObjectOrientation.DOWN);
                    // Takes the ObjectData parameter from OBJECT_ADDED right after the add and
                    // gives that object to the zone.
                    classZone.AddObject((ObjectData)GameSignals.OBJECT_ADDED.GetParameter("ObjectData"));
                }
                Console.WriteLine("Class zone: " + classZone.RequirementsCheckResults[0].Text + " passed " + classZone.RequirementsCheckResults[0].Passed + "; requirements completed " + classZone.RequirementsCompleted);

                for (int i = 0; i < 25; ++i)
                {
                    // Keeps only the ring of a 5 by 5 block: i % 5 is the column and i / 5 the
                    // row. For example, i = 2 puts the door at (62, 60), and tiles 61 to 63 on
                    // both axes stay empty.
                    if (i % 5 == 0 || i % 5 == 4 || i / 5 == 0 || i / 5 == 4)
                    {
                        ObjectUtils.AddObject(i == 2 ? SceneBuilder.DOOR : SceneBuilder.WALL, new IntVector2(60 + i % 5, 60 + i / 5), ObjectOrientation.DOWN);
                    }
                }
                scene.RunFrames(12);
                // (62, 62) is the room's middle tile; (62, 58) lies two rows past the ring's row
                // 60, outside the walls.
                Tile room = TileUtils.ResolveTile(62, 62);
                Tile ground = TileUtils.ResolveTile(62, 58);
                Console.WriteLine("Room (60, 60)-(64, 64) with a door: indoor " + GameQueries.IS_INDOOR.Execute(new IsIndoor(room.RoomLabel, room.RoomLabelTimestamp)) + ", ground outside indoor " + GameQueries.IS_INDOOR.Execute(new IsIndoor(ground.RoomLabel, ground.RoomLabelTimestamp)) + "; connection labels in use: " + Enumerable.Range(0, WorldGrid.DEFAULT_COLUMNS * WorldGrid.DEFAULT_ROWS).Select(i => TileUtils.ResolveTile(i % WorldGrid.DEFAULT_COLUMNS, i / WorldGrid.DEFAULT_COLUMNS).ConnectionLabel).Distinct().Count());
            }
        }
    }
}
