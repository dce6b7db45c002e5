/*
 * Defines the tile layer names and an ordered list of nine of them. Its build rule decides whether
 * an item of a given layer may be placed on a tile. The rule checks, in order: blocking layers,
 * always-allowed layers, conflicts on the same layer, and then structure and indestructible-item
 * rules. ConnectionLabelingStrategy stores labels in a tile's connection label and treats tiles
 * with a physical blocker as dividers.
 */
using System;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    public class ConnectionLabelingStrategy : ITileLabelingStrategy
    {
        public int GetLabel(Tile tile)
        {
            return tile.ConnectionLabel;
        }

        public int GetTimestamp(Tile tile)
        {
            return tile.ConnectionLabelTimestamp;
        }

        public bool IsDivider(Tile tile)
        {
            return tile.HasPhysicalBlocker;
        }

        public void MarkLabel(Tile tile, int label, int timestamp)
        {
            tile.MarkConnectionLabel(label, timestamp);
        }

        public void ProcessEdge(Tile edgeTile)
        {
            // NOTE: We don't need to track edge anymore for connection label
        }

        /// <summary>
        /// Ignores objectData. Returns true only when tileFlag contains the PHYSICAL_BLOCKER bit.
        /// </summary>
        public bool ShouldFlood(ObjectData objectData, int tileFlag)
        {
            return (tileFlag & TileItemLayout.PHYSICAL_BLOCKER) > 0;
        }
    }

    public static class TileLayers
    {
        /// <summary>
        /// Ground, Road, Zones, Dirt, Tasks, Outline, Items, WorldUi, Cover and LotRestriction are
        /// not in this list.
        /// </summary>
        public static readonly string[] ORDERED_LAYERS = new[]
        {
            OBJECT_UI,
            MOUNTED_OBJECTS,
            OBJECTS,
            DOOR,
            STRUCTURES,
            ON_FLOOR_OBJECTS,
            FOOTPRINTS,
            FLOOR,
            VEGETATION
        };

        public const string GROUND = "Ground";
        public const string ROAD = "Road";
        public const string FLOOR = "Floor";
        public const string ZONES = "Zones";
        public const string FOOTPRINTS = "Footprints";
        public const string ON_FLOOR_OBJECTS = "OnFloorObjects";
        public const string DIRT = "Dirt";
        public const string VEGETATION = "Vegetation";
        public const string TASKS = "Tasks";
        public const string STRUCTURES = "Structures";
        public const string OUTLINE = "Outline";
        public const string DOOR = "Doors";
        public const string OBJECTS = "Objects";
        public const string ITEMS = "Items";
        public const string MOUNTED_OBJECTS = "MountedObjects";
        public const string OBJECT_UI = "ObjectUi";
        public const string WORLD_UI = "WorldUi";
        public const string COVER = "Cover";

        public const string LOT_RESTRICTION = "LotRestriction";

        /// <summary>
        /// Check if we can build at this tile
        /// </summary>
        public static bool CanBuild(string layerToBuild, Tile tileToBuildOn)
        {
            // Lot restrictions and roads refuse every layer, including Outline and Zones.
            if (tileToBuildOn.Contains(LOT_RESTRICTION))
            {
                return false;
            }
            
            if (tileToBuildOn.Contains(ROAD))
            {
                return false;
            }

            if (layerToBuild.EqualsFast(OUTLINE))
            {
                return true;
            }

            // Floor depends only on the tile's NO_FLOOR flag and skips all the checks below.
            if (layerToBuild.EqualsFast(FLOOR))
            {
                return CanBuildFloor(tileToBuildOn);
            }

            if (layerToBuild.EqualsFast(ZONES))
            {
                return true;
            }

            // Structures are refused by objects, or object tasks, on the tile. A tile that already
            // has a structure does not refuse them here. Every other layer is refused by an item
            // or task on its own layer.
            if (layerToBuild.EqualsFast(STRUCTURES))
            {
                if (tileToBuildOn.Contains(OBJECTS) || tileToBuildOn.ContainsTask(OBJECTS))
                {
                    return false;
                }
            }
            else
            {
                if (tileToBuildOn.Contains(layerToBuild) || tileToBuildOn.ContainsTask(layerToBuild))
                {
                    return false;
                }
            }

            // Mounted objects need a finished structure, since a pending structure task is not
            // enough. This is the only path that reaches the final return true.
            if (layerToBuild.EqualsFast(MOUNTED_OBJECTS))
            {
                if (!tileToBuildOn.Contains(STRUCTURES))
                {
                    return false;
                }
            }
            else
            {
                // A finished structure allows only another structure on top and refuses every
                // other layer.
                if (tileToBuildOn.Contains(STRUCTURES))
                {
                    if (layerToBuild == FLOOR || layerToBuild == STRUCTURES)
                    {
                        return true;
                    }

                    return false;
                }

                // A pending structure task refuses other layers. It allows a structure only when
                // the task item's data is itself a worker task.
                if (tileToBuildOn.ContainsTask(STRUCTURES))
                {
                    if (layerToBuild == FLOOR)
                    {
                        return true;
                    }

                    if (layerToBuild == STRUCTURES)
                    {
                        var structureItem = tileToBuildOn.GetTaskItem(STRUCTURES);
                        if (structureItem.Data.WorkerTask)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                // If no structure is present and none is pending, building is allowed unless the
                // Items layer holds an indestructible item.
                return !HasIndestructibleItem(tileToBuildOn);
            }

            return true;
        }

        private static bool CanBuildFloor(Tile tileToBuildOn)
        {
            return !tileToBuildOn.HasFlag(TileItemLayout.NO_FLOOR);
        }

        private static readonly string[] INDESTRUCTIBLE_OBJECTS = new[] {"TrashBag", "FoodCrate"};
        
        private static bool HasIndestructibleItem(Tile tile)
        {
            // Only the Items layer is checked. Its ObjectData.TileDataId is compared against the
            // listed ids.
            var tileItem = tile.GetItem(ITEMS);
            if (tileItem == null)
            {
                return false;
            }

            foreach (var id in INDESTRUCTIBLE_OBJECTS)
            {
                if (tileItem.ObjectData.TileDataId.EqualsFast(id))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
