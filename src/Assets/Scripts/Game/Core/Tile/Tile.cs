/*
 * Holds the state of one grid square: cell geometry, path-finding node handle, zone, the items on
 * it, and three labels each with the timestamp of the run that wrote it. Items are kept per layer
 * in two maps, one for task items and one for the rest, and itemFlags is the OR of their layout
 * flags, growing on each Add and rebuilt from both maps on removal. Blocker and ground-cover
 * checks read those flags, and GetTopTaskItem walks the ordered layer list for the first task
 * present.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using JetBrains.Annotations;
using ShadowStar.AStar;
using UnityEngine;

namespace Game
{
    public sealed class Tile
    {
        private readonly TileGrid grid;
        private readonly GridCell cell;

        /// <summary>
        /// Set from outside through Handle; the constructor leaves it at its default.
        /// </summary>
        private NodeHandle<Tile> handle;
        private readonly IntVector2 position;

        /// <summary>
        /// Direct AddFlag and RemoveFlag changes are lost when RecreateFlags rebuilds this from the
        /// items, except a student blocker on a tile that still holds a structures item.
        /// </summary>
        private int itemFlags;
        /// <summary>
        /// At most one non-task item per layer name; adding asserts the layer is free before
        /// storing.
        /// </summary>
        private readonly Dictionary<string, TileItem> itemMap = new Dictionary<string, TileItem>();

        private readonly Dictionary<string, TileItem> taskItemMap = new Dictionary<string, TileItem>();

        private Zone zone;

        /// <summary>
        /// The Mark methods assert these timestamps never decrease, so a labeling run can tell
        /// stale labels from current ones.
        /// </summary>
        private int connectionLabel;
        private int connectionLabelTimestamp;

        private int roomLabel;
        private int roomLabelTimestamp;

        private int studentLabel;
        private int studentLabelTimestamp;

        public Tile(TileGrid grid, GridCell cell)
        {
            this.grid = grid;
            this.cell = cell;
            position = new IntVector2(cell.x, cell.y);
        }

        public GridCell Cell => cell;

        /// <summary>
        /// Sets the item's back-reference before storing it, and ORs in its flags whichever map it
        /// goes into.
        /// </summary>
        public void Add(TileItem tileItem)
        {
            tileItem.Tile = this;
            if (tileItem.IsTask)
            {
                AddAsTask(tileItem);
            }
            else
            {
                AddAsNonTask(tileItem);
            }

            AddFlag(tileItem.Flags);
        }

        private void AddAsTask(TileItem tileItem)
        {
            // Worker tasks are keyed by their build item's layer, the key RemoveTask takes as
            // buildItemLayer; other tasks use the item's own layer.
            if (tileItem.Data.WorkerTask)
            {
                Assertion.Assert(!taskItemMap.ContainsKey(tileItem.BuildItemData.TileLayer));
                taskItemMap[tileItem.BuildItemData.TileLayer] = tileItem;
            }
            else
            {
                Assertion.Assert(!taskItemMap.ContainsKey(tileItem.Layer), tileItem.Data.ItemId);
                taskItemMap[tileItem.Layer] = tileItem;
            }
        }

        private void AddAsNonTask(TileItem tileItem)
        {
            Assertion.Assert(!itemMap.ContainsKey(tileItem.Layer), tileItem.Data.ItemId);
            itemMap[tileItem.Layer] = tileItem;
        }

        public void Remove(string tileLayer, string tileItemId)
        {
            // Task items live in a separate map, so the tasks layer name is rejected here.
            Assertion.Assert(!TileLayers.TASKS.EqualsFast(tileLayer), "No task item should be used here");

            // A missing layer logs an error and returns, leaving flags unchanged.
            TileItem removeItem = itemMap.Find(tileLayer);
            if (removeItem == null)
            {
                Debug.LogError("Item was not found: " + tileItemId);
                return;
            }

            Assertion.Assert(removeItem.Data.ItemId == tileItemId, "Not the same item.");

            itemMap.Remove(tileLayer);
            Assertion.Assert(!Contains(tileLayer));

            // Flags are rebuilt rather than cleared bit by bit because other items may carry the
            // same bits as the removed one.
            RecreateFlags();
        }

        public void RemoveTask(string buildItemLayer, string tileItemId)
        {
            Assertion.Assert(!TileLayers.TASKS.EqualsFast(buildItemLayer));

            // Unlike Remove, a missing item here fails an assertion instead of logging.
            TileItem removeItem = taskItemMap.Find(buildItemLayer);
            Assertion.AssertNotNull(removeItem);
            Assertion.Assert(removeItem.Data.ItemId.EqualsFast(tileItemId));

            taskItemMap.Remove(buildItemLayer);

            RecreateFlags();
        }

        private void RecreateFlags()
        {
            // The student blocker is read before itemFlags is cleared and kept only if a
            // structures item is still present. Example: if Remove just took out the structures
            // item, Contains is false and the blocker survives only when a remaining item carries
            // it.
            bool hadStudentBlocker = false;
            if (Contains(TileLayers.STRUCTURES))
            {
                hadStudentBlocker = HasFlag(TileItemLayout.STUDENT_BLOCKER);
            }

            itemFlags = 0;
            foreach (var entry in itemMap)
            {
                itemFlags |= entry.Value.Flags;
            }

            foreach (var entry in taskItemMap)
            {
                itemFlags |= entry.Value.Flags;
            }

            if (hadStudentBlocker)
            {
                itemFlags |= TileItemLayout.STUDENT_BLOCKER;
            }
        }

        public bool Contains(string layerName)
        {
            Assertion.Assert(!TileLayers.TASKS.EqualsFast(layerName));
            return itemMap.ContainsKey(layerName);
        }

        public bool ContainsTask(string layerName)
        {
            Assertion.Assert(!TileLayers.TASKS.EqualsFast(layerName));
            return taskItemMap.ContainsKey(layerName);
        }

        [CanBeNull]
        public TileItem GetItem(string layerName)
        {
            // Returns null when the layer has no item.
            itemMap.TryGetValue(layerName, out var item);
            return item;
        }

        public Option<TileItem> GetItemAsOption(string layerName)
        {
            return itemMap.FindAsOption(layerName);
        }

        [CanBeNull]
        public TileItem GetTaskItem(string layerName)
        {
            Assertion.Assert(!TileLayers.TASKS.EqualsFast(layerName));
            return taskItemMap.Find(layerName);
        }

        public Option<TileItem> GetTaskItemAsOption(string layerName)
        {
            Assertion.Assert(!TileLayers.TASKS.EqualsFast(layerName));
            return taskItemMap.FindAsOption(layerName);
        }

        public bool HasTaskItems => taskItemMap.Count > 0;

        /// <summary>
        /// The count check skips the lookup when the map is empty.
        /// </summary>
        public bool HasObjectUi => itemMap.Count > 0 && itemMap.Find(TileLayers.OBJECT_UI) != null;

        public TileItem GetTopTaskItem()
        {
            if (HasTaskItems == false)
            {
                return null;
            }

            // The first layer in ORDERED_LAYERS holding a task wins; returns null when task items
            // sit only on layers outside that list.
            for (int i = 0; i < TileLayers.ORDERED_LAYERS.Length; i++)
            {
                var item = GetTaskItem(TileLayers.ORDERED_LAYERS[i]);
                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// True when any bit of the mask is set in itemFlags.
        /// </summary>
        public bool HasPhysicalBlocker => (itemFlags & TileItemLayout.PHYSICAL_BLOCKER) > 0;
        public bool HasStudentBlocker => (itemFlags & TileItemLayout.STUDENT_BLOCKER) > 0;
        public bool HasGroundCover => (itemFlags & 65536) > 0;

        public NodeHandle<Tile> Handle
        {
            get => handle;
            set => handle = value;
        }

        public TileGrid Grid => grid;
        public IntVector2 Position => position;

        public Zone Zone
        {
            get => zone;
            set => zone = value;
        }

        /// <summary>
        /// Wraps the nullable zone for callers that work with Option.
        /// </summary>
        public Option<Zone> ZoneAsOption => zone == null ? Option<Zone>.NONE : Option<Zone>.Some(zone);

        public int ConnectionLabel => connectionLabel;

        public int ConnectionLabelTimestamp => connectionLabelTimestamp;

        public int RoomLabel => roomLabel;

        public int RoomLabelTimestamp => roomLabelTimestamp;

        public int StudentLabel => studentLabel;

        public int StudentLabelTimestamp => studentLabelTimestamp;

        /// <summary>
        /// Equal timestamps are allowed, so the same run can relabel a tile.
        /// </summary>
        public void MarkConnectionLabel(int label, int timestamp)
        {
            connectionLabel = label;
            Assertion.Assert(timestamp >= connectionLabelTimestamp);
            connectionLabelTimestamp = timestamp;
        }

        public void MarkRoomLabel(int label, int timestamp)
        {
            roomLabel = label;
            Assertion.Assert(timestamp >= roomLabelTimestamp);
            roomLabelTimestamp = timestamp;
        }

        public void MarkStudentLabel(int label, int timestamp)
        {
            studentLabel = label;
            Assertion.Assert(timestamp >= studentLabelTimestamp);
            studentLabelTimestamp = timestamp;
        }

        public bool Contains(Vector3 worldPosition)
        {
            return cell.Contains(worldPosition);
        }

        /// <summary>
        /// Resets items and flags only; zone, handle and labels stay as they were.
        /// </summary>
        public void ClearItems()
        {
            itemMap.Clear();
            taskItemMap.Clear();
            itemFlags = 0;
        }

        public void AddFlag(int flag)
        {
            itemFlags |= flag;
        }

        /// <summary>
        /// Clears only the given bits; a later RecreateFlags can set them again from the items.
        /// </summary>
        public void RemoveFlag(int flag)
        {
            itemFlags &= ~flag;
        }

        public bool HasFlag(int flag)
        {
            // True if any bit of flag is set, so a multi-bit mask needs only one match.
            return (itemFlags & flag) > 0;
        }
    }
}
