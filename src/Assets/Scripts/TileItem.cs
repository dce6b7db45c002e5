/*
 * Holds the state of one placed tile item and hands out pooled instances of it.
 * TileItemPool.Request takes an instance from a shared pool and calls Init, which resets every
 * field, so a reused instance keeps no view, object data, tile or flags from its earlier use.
 * Callers then attach the view, object data and tile through the setters and may set flags once.
 * Recycle hands the instance back to the pool, and the reset happens on the next Request.
 */
using Common.Math;
using UnityEngine;

namespace Game
{
    public class TileItem
    {
        private TileItemStaticData itemData;

        private ObjectOrientation orientation;

        /// <summary>
        /// Init updates this vector in place with Set. PrepareTransform reads it as the first cell
        /// of the item's footprint.
        /// </summary>
        private readonly IntVector2 minPos = new IntVector2();

        private readonly IntVector2 position = new IntVector2();

        private string layer;

        private TileItemView view;

        private ObjectData objectData;

        /// <summary>
        /// Set by Init only for worker-task items, resolved from their "BuildItem" property. It is
        /// null for all other items.
        /// </summary>
        private TileItemStaticData buildItemData;

        /// <summary>
        /// Bit set that is zero after every Init. SetFlags can assign it only while it is still
        /// zero.
        /// </summary>
        private int flags;

        private bool isTask;
        private Tile tile;

        public void Init(TileItemStaticData itemData, ObjectOrientation orientation, int minX, int minY, int posX, int posY,
            string layer,
            bool isTask)
        {
            this.itemData = itemData;
            this.orientation = orientation;
            this.minPos.Set(minX, minY);
            this.position.Set(posX, posY);
            this.layer = layer;
            this.isTask = isTask;
            buildItemData = null;
            // A worker-task item must name the item it builds. An empty "BuildItem" id fails the
            // assertion before it is resolved.
            if (itemData.WorkerTask)
            {
                var buildItemDataId = this.itemData.GetProperty("BuildItem");
                Common.Assertion.AssertNotEmpty(buildItemDataId);
                buildItemData = TileUtils.ResolveStaticData(buildItemDataId);
            }

            // These links belong to the previous user of a pooled instance, so Init clears them.
            // The owner sets them again afterwards.
            objectData = null;
            view = null;
            tile = null;
            
            flags = 0;
        }

        public void SetFlags(int flags)
        {
            // Flags may be assigned only once per Init. A second call fails the assertion, even if
            // it passes the same value.
            Common.Assertion.Assert((this.flags == 0));
            this.flags = flags;
        }

        public TileItemStaticData Data => itemData;

        public TileItemView View
        {
            get => view;
            set => view = value;
        }

        public IntVector2 MinPosition => minPos;

        public IntVector2 Position => position;

        public ObjectOrientation Orientation => orientation;

        public string Layer => layer;

        public ObjectData ObjectData
        {
            get => objectData;
            set => objectData = value;
        }

        public TileItemStaticData BuildItemData => buildItemData;

        public int Flags => this.flags;

        public bool HasFlag(int interestedFlag)
        {
            // True when any bit of interestedFlag is set. For example, flags 6 & 4 = 4 gives true,
            // and 6 & 1 = 0 gives false. Passing 0 always gives false.
            return (this.flags & interestedFlag) > 0;
        }

        public bool IsTask => isTask;

        public Tile Tile
        {
            get => tile;
            set => tile = value;
        }

        /// <summary>
        /// Returns the sprite property of the facing that mirrors the current one: DOWN gives UP
        /// and UP gives DOWN. LEFT gives RIGHT, and every other orientation falls through to LEFT.
        /// </summary>
        public string GetOppositeOrientationSprite()
        {
            if (orientation == ObjectOrientation.DOWN)
            {
                return itemData.GetProperty(ObjectOrientation.UP.SpriteParameterName);
            }

            if (orientation == ObjectOrientation.UP)
            {
                return itemData.GetProperty(ObjectOrientation.DOWN.SpriteParameterName);
            }

            if (orientation == ObjectOrientation.LEFT)
            {
                return itemData.GetProperty(ObjectOrientation.RIGHT.SpriteParameterName);
            }

            return itemData.GetProperty(ObjectOrientation.LEFT.SpriteParameterName);
        }        
    }

    public static class TileItemPool
    {
        private static readonly Common.Pool<TileItem> POOL = new Common.Pool<TileItem>();

        public static TileItem Request(TileItemStaticData itemData, ObjectOrientation orientation, int minX, int minY,
            int posX, int posY, string layer, bool isTask)
        {
            var ret = POOL.Request();
            ret.Init(itemData, orientation, minX, minY, posX, posY, layer, isTask);
            return ret;
        }

        public static TileItem Request(TileItemStaticData itemData, ObjectOrientation orientation, int minX, int minY,
            int posX, int posY)
        {
            // Uses the data's own TileLayer and marks the item as not a task.
            return Request(itemData, orientation, minX, minY, posX, posY, itemData.TileLayer, false);
        }

        public static void Recycle(TileItem item)
        {
            POOL.Recycle(item);
        }
    }
}
