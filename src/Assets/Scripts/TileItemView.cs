/*
 * Base behaviour for the scene object that draws a TileItem. Awake caches the sibling SwarmItem
 * and the transform and indexes the serialized properties by key, and Init links the view to its
 * item. The static PrepareTransform places the root at the centre of the item's footprint and the
 * visual transform at the image centre plus a designer offset, with optional jitter and rotation.
 * Recycle resets every AcademiaComponent on the object and then returns the object through
 * SwarmItem.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SwarmItem))]
    public abstract class TileItemView : AcademiaComponent
    {
        [SerializeField] private Property[] properties;

        private readonly Dictionary<string, Property> propertyMap = new Dictionary<string, Property>();
        // The corresponding tile item
        private TileItem tileItem;
        private SwarmItem swarm;
        private Transform cachedTransform;

        protected virtual void Awake()
        {
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
            cachedTransform = transform;
            // If two serialized properties share a key, the later one wins.
            foreach (var p in properties)
                propertyMap[p.Key] = p;
        }

        /// <summary>
        /// Stores only the item. The tileLayer argument is unused here.
        /// </summary>
        public virtual void Init(TileItem tileItem, string tileLayer)
        {
            this.tileItem = tileItem;
        }

        protected static void PrepareTransform(TileItem tileItem, Transform selfTransform, Transform viewTransform, bool randomTileOffset, bool randomRotation = false)
        {
            // selfTransform is the object root and viewTransform the visual. The footprint starts
            // at the tile of MinPosition.
            var tile = TileUtils.ResolveTile(tileItem.MinPosition);

            var totalLayout = new TileItemLayout();
            // The layout is rotated for the orientation, so Width and Height match the placed
            // footprint.
            ObjectOrientation.ResolveRotatedLayout(tileItem.Orientation, tileItem.Data, totalLayout);

            var p = new Unity.Mathematics.int2();
            {
                var cell = tile.Cell;
                // Far corner of the footprint. For example, a first cell of (3,5) with a 2x3
                // layout gives (4,7).
                p.x = cell.x + totalLayout.Width - 1;
                p.y = cell.y + totalLayout.Height - 1;
            }
            var tileB = TileUtils.ResolveTile(p);

            // Calculate offset. Each tile item has its own specific offset, as per instructed
            // by a game designer. There is no code involved in this, just numbers.
            var cellCenter = tile.Cell.centerWorldPosition;
            var center = cellCenter;
            var pB = tileB.Cell.centerWorldPosition;
            // Midpoint between the centres of the first and last cells. For example, centres at x
            // 1.5 and 2.5 give 2.0.
            center.x += (pB.x - cellCenter.x) / 2.0f;
            center.y += (pB.y - cellCenter.y) / 2.0f;
            selfTransform.position = center;

            var objOffset = (Vector3) tileItem.Data.ResolveOffset(tileItem.Orientation);
            // The offset is stored in tile units and is scaled here to world units.
            objOffset.x *= tile.Grid.TileWorldWidth;
            objOffset.y *= tile.Grid.TileWorldHeight;

            var pos = TileUtils.ResolveImageCenter(tile, totalLayout) + objOffset;
            
            // Add tile offset. Only for those items with random offset enabled.
            if (randomTileOffset)
            {
                // Jitter of up to 40% of the cell width on each axis. For example, a width of 1
                // gives a shift between -0.4 and 0.4.
                float offset = tile.Cell.width * 0.4f;

                pos.x += UnityEngine.Random.Range(-offset, offset);
                pos.y += UnityEngine.Random.Range(-offset, offset);
            }

            viewTransform.position = pos;

            var grid = tile.Grid;
            // The grid tile is only asserted to exist and is not used further.
            var gridTile = grid.GetTile(tile.Cell.x, tile.Cell.y);
            Assertion.AssertNotNull(gridTile);

            if (tileItem.Data.SetZDepth)
            {
                // Depth follows the world y of the cell's bottom centre plus a per-item ZOffset.
                // Items without SetZDepth all sit at a fixed z of 2.
                float z = tile.Cell.bottomCenterWorldPosition.y + tileItem.Data.ZOffset;
                selfTransform.SetLocalZ(z);
            }
            else
            {
                selfTransform.SetLocalZ(2f);
            }

            // Keeps the visual on the root's depth plane.
            viewTransform.SetLocalZ(0);

            if (randomRotation)
            {
                // Integer Random.Range excludes its upper bound, so the angle is a whole degree
                // from 0 to 359.
                viewTransform.SetLocalZEulerAngle(UnityEngine.Random.Range(0, 360));
            }
        }

        public virtual void Recycle()
        {
            // Also returns this view, because it derives from AcademiaComponent. Every component
            // is reset before SwarmItem.Recycle runs.
            AcademiaComponent[] components = this.gameObject.GetComponents<AcademiaComponent>();
            for(int i = 0; i < components.Length; i++)
            {
                components[i].ResetStates();
            }
            
            this.swarm.Recycle();
        }

        public virtual void PlayAnimation(string clip, Action onFinish) {}

        public TileItem TileItem => tileItem;

        public Transform CachedTransform => cachedTransform;

        public string GetProperty(string key)
        {
            return propertyMap.Find(key).Value;
        }
        
        public void SetProperty(string key, string value)
        {
            // Unlike GetProperty, this asserts that the key exists before writing to the entry.
            var property = propertyMap.Find(key);
            Assertion.AssertNotNull(property);
            property.Value = value;
        }
    }
}
