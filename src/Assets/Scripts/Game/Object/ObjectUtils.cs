/*
 * Static helpers for placed objects. Several helpers dispatch signals that carry a caller-owned
 * result list for the handler to fill: nearest object, objects in a rectangle, and objects
 * overlapping a rectangle. Adding an object also goes through a shared signal. The remaining
 * helpers add or remove a tile flag over the cells an object layout occupies, and compute the
 * world center of an object's rotated footprint.
 */
using Common;
using Common.Math;
using RTree;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Signal payload holding the query rectangle and the list to fill. The struct is readonly, but
    /// the list is a reference, so results added by the handler reach the caller.
    /// </summary>
    public readonly struct RTreeRectQuery
    {
        public readonly Rectangle rectangle;
        public readonly SimpleList<ObjectData> resultList;

        public RTreeRectQuery(Rectangle rectangle, SimpleList<ObjectData> resultList)
        {
            this.rectangle = rectangle;
            this.resultList = resultList;
        }
    }

    /// <summary>
    /// Signal payload for a nearest-object search; condition may be null.
    /// </summary>
    public struct ResolveNearestObject
    {
        public readonly string objectName;
        public readonly IntVector2 position;
        public readonly SimpleList<ObjectData> resultList;
        public readonly int maxDistance;
        public readonly ICondition<ObjectData>condition;

        public ResolveNearestObject(string objectName, IntVector2 position, SimpleList<ObjectData> resultList, int maxDistance, ICondition<ObjectData>condition)
        {
            this.objectName = objectName;
            this.position = position;
            this.resultList = resultList;
            this.maxDistance = maxDistance;
            this.condition = condition;
        }
    }

    public static class ObjectUtils
    {
        /// <summary>
        /// Results land in the caller's resultList. The search radius defaults to 200, and a null
        /// condition is passed through as null.
        /// </summary>
        public static void ResolveNearestObject(string objectName, IntVector2 position, SimpleList<ObjectData> resultList, ICondition<ObjectData>condition = null, int maxDistance = 200)
        {
            ResolveNearestObject context;

            if (condition == null)
            {
                context = new ResolveNearestObject(objectName, position, resultList, maxDistance, null);
            }
            else
            {
                context = new ResolveNearestObject(objectName, position, resultList, maxDistance, condition);
            }
            
            ObjectSignals.RESOLVE_NEAREST_OBJECT.Dispatch(context);
        }
        
        /// <summary>
        /// Reuses the shared ADD_OBJECT signal. Its parameters are cleared first, so values from an
        /// earlier dispatch are not carried over. The three parameter names are the keys the
        /// handler reads.
        /// </summary>
        public static void AddObject(string itemId, IntVector2 minTilePos, ObjectOrientation orientation)
        {
            Common.Signal.Signal signal = GameSignals.ADD_OBJECT;

            signal.ClearParameters();

            TileItemStaticData tileItemStaticData = TileUtils.ResolveStaticData(itemId);

            signal.AddParameter("TileItemStaticData", tileItemStaticData);
            signal.AddParameter("MinTilePosition", minTilePos);
            signal.AddParameter("Orientation", orientation);

            signal.Dispatch();
        }

        public static void GetObjectsInRectangle(Rectangle rectangle, SimpleList<ObjectData> resultList)
        {
            ObjectSignals.GET_OBJECTS_IN_RECTANGLE.Dispatch(new RTreeRectQuery(rectangle, resultList));
        }

        public static void GetObjectsOverlappingRectangle(Rectangle rectangle, SimpleList<ObjectData> resultList)
        {
            ObjectSignals.GET_OBJECTS_OVERLAPPING_RECTANGLE.Dispatch(new RTreeRectQuery(rectangle, resultList));
        }

        /// <summary>
        /// Flags only cells whose layout value marks them as occupied. Example: a 2x3 layout at (4,
        /// 7) touches tiles x 4..5 and y 7..9. GetTile's result is used directly, so the whole
        /// footprint must lie on the grid.
        /// </summary>
        public static void AddFlag(TileItemLayout layout, IntVector2 minTilePos, int flag)
        {
            for (int x = 0; x < layout.Width; x++)
            {
                for (int y = 0; y < layout.Height; y++)
                {
                    int value = layout.GetFlagValue(x, y);

                    if (!TileItemLayout.ContainsOccupyItem(value))
                    {
                        continue; // Nao ocupa o tile
                    }

                    Tile tile = TileUtils.Grid.GetTile(minTilePos.x + x, minTilePos.y + y);
                    tile.AddFlag(flag);
                }
            }
        }

        /// <summary>
        /// Mirror of AddFlag: clears the flag on the same set of occupied cells.
        /// </summary>
        public static void RemoveFlag(TileItemLayout layout, IntVector2 minTilePos, int flag)
        {
            for (int x = 0; x < layout.Width; x++)
            {
                for (int y = 0; y < layout.Height; y++)
                {
                    int value = layout.GetFlagValue(x, y);

                    if (!TileItemLayout.ContainsOccupyItem(value))
                    {
                        continue; // Nao ocupa o tile
                    }

                    Tile tile = TileUtils.Grid.GetTile(minTilePos.x + x, minTilePos.y + y);
                    tile.RemoveFlag(flag);
                }
            }
        }
        
        /// <summary>
        /// Uses the rotated layout, so the footprint matches the current orientation.
        /// </summary>
        public static Vector3 ResolveCenter(ObjectData objectData)
        {
            TileGrid grid = TileUtils.Grid;
            
            TileItemLayout layout = objectData.RotatedLayout;

            // A single-cell object returns its tile's center directly.
            if (layout.Width == 1 && layout.Height == 1)
            {
                Tile selfTile = grid.GetTile(objectData.MinPos);
                return selfTile.Cell.centerWorldPosition;
            }
            
            int2 minPosition = objectData.MinPos.AsInt2();

            Tile minTile = grid.GetTile(minPosition.x, minPosition.y);

            // The far corner is min plus size minus one. Example: 3x2 at (10, 4) gives (12, 5),
            // and the result is the average of the centers of (10, 4) and (12, 5).
            int2 maxPosition = new int2(minPosition.x + layout.Width - 1, minPosition.y + layout.Height - 1);
            Tile maxTile = grid.GetTile(maxPosition.x, maxPosition.y);

            return (minTile.Cell.centerWorldPosition + maxTile.Cell.centerWorldPosition) * 0.5f; 
        }
    }
}
