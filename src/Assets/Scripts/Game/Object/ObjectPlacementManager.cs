/*
 * Keeps each object added through ADD_OBJECT in three indexes: an R-tree by rectangle, a map by
 * object id, and a map from the object to the TileItems it put on tiles. It answers rectangle,
 * nearest and id queries from these indexes. ADD_OBJECT builds the ObjectData, one TileItem for
 * each OCCUPIED layout cell, and an optional shared view, then fills all three indexes and
 * dispatches OBJECT_ADDED. OBJECT_REMOVED undoes this. It drops the object from the indexes, takes
 * each TileItem off its tile if the tile still holds it, recycles the item, and then recycles the
 * view.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using RTree;

namespace Game
{
    public class ObjectPlacementManager : SignalHandlerAcademiaComponent
    {
        private readonly IdGenerator idGenerator = new IdGenerator(1);
        private readonly RTree<ObjectData> tree = new RTree<ObjectData>(10, 4);
        private readonly Dictionary<int, ObjectData> objectMap = new Dictionary<int, ObjectData>();
        /// <summary>
        /// Keyed by the ObjectData instance. The list is what OnObjectRemoved walks to clear the
        /// object's tiles.
        /// </summary>
        private readonly Dictionary<ObjectData, List<TileItem>> tileItemMap = new Dictionary<ObjectData, List<TileItem>>();
        /// <summary>
        /// Scratch list shared by every ResolveNearestObject call. It is cleared both before and
        /// after each use.
        /// </summary>
        private readonly SimpleList<ObjectData> nearestList = new SimpleList<ObjectData>();

        protected override void Awake()
        {
            base.Awake();

            AddSignalListener(GameSignals.ADD_OBJECT, OnAddObject);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            // These three typed listeners are the ones OnDestroy removes.
            ObjectSignals.GET_OBJECTS_IN_RECTANGLE.AddListener(GetObjectsInRectangle);
            ObjectSignals.GET_OBJECTS_OVERLAPPING_RECTANGLE.AddListener(GetObjectsOverlappingRectangle);
            ObjectSignals.RESOLVE_NEAREST_OBJECT.AddListener(ResolveNearestObject);

            // An unknown id is answered with NONE rather than with a null inside Some.
            ObjectQueries.GET_OBJECT_BY_ID.RegisterProvider(delegate(int id)
            {
                ObjectData objectData = objectMap.Find(id);
                return objectData == null ? Option<ObjectData>.NONE : Option<ObjectData>.Some(objectData);
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            ObjectSignals.GET_OBJECTS_IN_RECTANGLE.RemoveListener(GetObjectsInRectangle);
            ObjectSignals.GET_OBJECTS_OVERLAPPING_RECTANGLE.RemoveListener(GetObjectsOverlappingRectangle);
            ObjectSignals.RESOLVE_NEAREST_OBJECT.RemoveListener(ResolveNearestObject);
        }

        private void OnAddObject(ISignalParameters parameters)
        {
            // Parameters are looked up by name. An `as` cast gives null when a parameter is absent
            // or of another type.
            TileItemStaticData data = parameters.GetParameter("TileItemStaticData") as TileItemStaticData;
            IntVector2 minPos = parameters.GetParameter("MinTilePosition") as IntVector2;
            ObjectOrientation orientation = parameters.GetParameter("Orientation") as ObjectOrientation;
            Assertion.AssertNotNull(data);

            ObjectData objectData = ObjectData.Request(idGenerator.Generate(), data, minPos, orientation, data.TileLayer);

            List<TileItem> tileItems = new List<TileItem>();
            // The loops walk the layout as placed for the orientation, so (x, y) is an offset from
            // minPos. With minPos (5, 3), cell (1, 0) lands on tile (6, 3).
            TileItemLayout layout = objectData.RotatedLayout;
            for (int x = 0; x < layout.Width; ++x)
            {
                for (int y = 0; y < layout.Height; ++y)
                {
                    int flags = layout.GetFlagValue(x, y);
                    // Cells without the OCCUPIED bit get no TileItem. A cell holding only IMAGE
                    // (1) is skipped, for example.
                    if (!TileItemLayout.ContainsOccupyItem(flags))
                    {
                        continue;
                    }

                    // Each TileItem receives both the object's origin (minPos) and its own tile
                    // coordinates.
                    TileItem tileItem = TileItemPool.Request(data, orientation, minPos.x, minPos.y, minPos.x + x, minPos.y + y, objectData.Layer, objectData.IsTask);
                    tileItem.SetFlags(flags);
                    tileItem.ObjectData = objectData;
                    TileUtils.ResolveTile(minPos.x + x, minPos.y + y).Add(tileItem);
                    tileItems.Add(tileItem);
                }
            }

            // A layout with no OCCUPIED cell fails here, before any index holds the object.
            Assertion.Assert(tileItems.Count > 0, data.Id);

            // OverrideViewName takes precedence over the data's "View" property. If both are null
            // or empty, no view is made and objectData.View is not set here.
            string viewName = objectData.OverrideViewName ?? data.GetProperty("View");
            if (!string.IsNullOrEmpty(viewName))
            {
                TileItemView view = TileObjectPool.RequestTileObject(viewName).GetComponent<TileItemView>();
                Assertion.AssertNotNull(view, viewName);
                // The view is initialised from the first TileItem and then shared by all the
                // object's items.
                view.Init(tileItems[0], objectData.Layer);
                objectData.View = view;
                for (int i = 0; i < tileItems.Count; ++i)
                {
                    tileItems[i].View = view;
                }
            }

            // The indexes are filled only after the tile items and view exist. This lets
            // OBJECT_ADDED listeners already find the object through the queries.
            tree.Add(objectData.Rectangle, objectData);
            objectMap[objectData.ObjectId] = objectData;
            tileItemMap[objectData] = tileItems;

            Signal signal = GameSignals.OBJECT_ADDED;
            // The signal object is shared, so it is cleared first to keep parameters from an
            // earlier dispatch from carrying over.
            signal.ClearParameters();
            signal.AddParameter("ObjectData", objectData);
            signal.Dispatch();
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
            // An object never added here, or already removed, has no entry and is ignored. A
            // second OBJECT_REMOVED for the same object therefore does nothing.
            List<TileItem> tileItems = objectData == null ? null : tileItemMap.Find(objectData);
            if (tileItems == null)
            {
                return;
            }

            tree.Delete(objectData.Rectangle, objectData);
            objectMap.Remove(objectData.ObjectId);
            tileItemMap.Remove(objectData);

            for (int i = 0; i < tileItems.Count; ++i)
            {
                TileItem tileItem = tileItems[i];
                Tile tile = tileItem.Tile;
                // Worker-task items sit on the tile under their build item's layer. All other
                // items sit under their own layer.
                string layer = tileItem.IsTask && tileItem.Data.WorkerTask ? tileItem.BuildItemData.TileLayer : tileItem.Layer;
                // If the tile now holds a different item on that layer, this one was already
                // replaced or taken off. It is then neither removed again nor recycled.
                if ((tileItem.IsTask ? tile.GetTaskItem(layer) : tile.GetItem(layer)) != tileItem)
                {
                    continue;
                }

                if (tileItem.IsTask)
                {
                    tile.RemoveTask(layer, tileItem.Data.ItemId);
                }
                else
                {
                    tile.Remove(layer, tileItem.Data.ItemId);
                }

                TileItemPool.Recycle(tileItem);
            }

            // The view is recycled once for the whole object, after all its tile items.
            objectData.View?.Recycle();
        }

        private void GetObjectsInRectangle(RTreeRectQuery query)
        {
            // Results are written into the query's own resultList, which the caller supplies and
            // reads.
            tree.Contains(query.rectangle, query.resultList);
        }

        private void GetObjectsOverlappingRectangle(RTreeRectQuery query)
        {
            tree.Intersects(query.rectangle, query.resultList);
        }

        private void ResolveNearestObject(ResolveNearestObject query)
        {
            nearestList.Clear();
            // Gathers the objects within maxDistance of the position into the scratch list. Only
            // those whose TileDataId equals objectName and that meet the condition are kept; a
            // null condition accepts all of them.
            tree.Nearest(query.position.x, query.position.y, query.maxDistance, nearestList);
            for (int i = 0; i < nearestList.Count; ++i)
            {
                ObjectData objectData = nearestList[i];
                if (objectData.TileDataId == query.objectName && (query.condition == null || query.condition.IsMet(objectData)))
                {
                    query.resultList.Add(objectData);
                }
            }

            // Cleared again so the scratch list keeps no references to objects between queries.
            nearestList.Clear();
        }
    }
}
