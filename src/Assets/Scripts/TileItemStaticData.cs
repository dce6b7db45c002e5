/*
 * Holds the editor-serialized data for one kind of item. Other code fetches it by id through
 * Resolve, which goes through the query system. Properties form a small key/value list that is
 * searched linearly. Image offsets are stored per orientation and indexed by
 * ObjectOrientation.Index. Price, effort, water, electricity and durability are not serialized and
 * are filled in through setters at run time.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Query;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The data of a placeable item: its id, layer, layout (as placed facing DOWN), properties
    /// (sprites per orientation, "BuildItem" of worker tasks, ...), view settings and costs.
    /// </summary>
    [Serializable]
    public class TileItemStaticData : Identifiable
    {
        /// <summary>
        /// Both Id and ItemId read this field.
        /// </summary>
        [SerializeField]
        private string id;

        [SerializeField]
        private string tileLayer;

        [SerializeField]
        private string sortingLayerName = "Default";

        /// <summary>
        /// ObjectOrientation.ResolveRotatedLayout turns this layout for the other facings.
        /// </summary>
        [SerializeField]
        private TileItemLayout layout = new TileItemLayout();

        [SerializeField]
        private List<Property> properties = new List<Property>();

        [SerializeField]
        private bool workerTask;

        // Offset of the image in tiles, one per orientation (by ObjectOrientation.Index)
        [SerializeField]
        private Vector2[] offsets = new Vector2[4];

        [SerializeField]
        private Vector2 pivot = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private float alpha = 1.0f;

        [SerializeField]
        private bool setZDepth = true;

        [SerializeField]
        private float zOffset;

        /// <summary>
        /// These five are private and lack [SerializeField], so Unity does not save them. They stay
        /// 0 until their setters run.
        /// </summary>
        private int price;
        private float effortPerTile;
        private int waterCost;
        private int electricityCost;
        private int durability;

        public static TileItemStaticData Resolve(string itemId)
        {
            // Goes through the resolver that TileItemStaticDataPool registers under RESOLVER_NAME.
            // It therefore needs a pool that has run Awake and not yet OnDestroy, and an unknown
            // id gives whatever the pool's Find returns.
            IQueryRequest request = QuerySystem.Start(TileItemStaticDataPool.RESOLVER_NAME);
            request.AddParameter("ItemId", itemId);
            return QuerySystem.Complete<TileItemStaticData>(request);
        }

        public string Id
        {
            get => id;
            set => id = value;
        }

        public string ItemId => id;

        public string TileLayer
        {
            get => tileLayer;
            set => tileLayer = value;
        }

        public string SortingLayerName
        {
            get => sortingLayerName;
            set => sortingLayerName = value;
        }

        public TileItemLayout Layout
        {
            get => layout;
            set => layout = value;
        }

        public bool WorkerTask
        {
            get => workerTask;
            set => workerTask = value;
        }

        public string GetProperty(string key)
        {
            // Linear search where the first match wins, so among duplicate keys only the earliest
            // is ever read. A missing key gives null.
            for (int i = 0; i < properties.Count; ++i)
            {
                if (key.EqualsFast(properties[i].Key))
                {
                    return properties[i].Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Overwrites the first matching entry or else appends one. This method therefore never
        /// creates a duplicate key itself.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            for (int i = 0; i < properties.Count; ++i)
            {
                if (key.EqualsFast(properties[i].Key))
                {
                    properties[i].Value = value;
                    return;
                }
            }

            properties.Add(new Property(key, value));
        }

        public Vector2 ResolveOffset(ObjectOrientation orientation)
        {
            // Indexes follow ObjectOrientation: DOWN 0, UP 1, LEFT 2, RIGHT 3, matching the four
            // slots offsets starts with.
            return offsets[orientation.Index];
        }

        public Vector2 Pivot => pivot;

        public float Alpha => alpha;

        public bool SetZDepth => setZDepth;

        public float ZOffset => zOffset;

        public int Price => price;

        public void SetPrice(int price)
        {
            this.price = price;
        }

        public float EffortPerTile
        {
            get => effortPerTile;
            set => effortPerTile = value;
        }

        public int WaterCost => waterCost;

        public void SetWaterCost(int waterCost)
        {
            this.waterCost = waterCost;
        }

        public int ElectricityCost => electricityCost;

        public void SetElectricityCost(int electricityCost)
        {
            this.electricityCost = electricityCost;
        }

        public int Durability => durability;

        public void SetDurability(int durability)
        {
            this.durability = durability;
        }
    }
}
