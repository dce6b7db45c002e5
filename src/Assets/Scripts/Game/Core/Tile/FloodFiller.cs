/*
 * Labels connected regions of tiles by breadth-first flood fill, spread across frames. Callers
 * Reset, Add seed tiles, call Start with a new timestamp, then call Update each frame until
 * IsDone. The connected queue holds tiles joining the current region, and the disconnected queue
 * holds seeds and neighbors whose divider state differs, each able to start a later region. A tile
 * counts as visited once the strategy reports a timestamp at or above the current one, so raising
 * the timestamp per run invalidates old labels without clearing them.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class FloodFiller
    {
        /// <summary>
        /// Budget of tiles labeled before an Update returns early, leaving the rest of the
        /// connected queue for the next call.
        /// </summary>
        private readonly int processCountPerFrame;
        /// <summary>
        /// Start enqueues its seed directly without incrementing, so the first region gets 1; later
        /// non-divider seeds increment before filling.
        /// </summary>
        private int currentLabel;

        private int timestamp = -1;
        /// <summary>
        /// Not cleared when the connected queue empties, so a partial count carries into the next
        /// Update until it reaches the budget.
        /// </summary>
        private int processCount;

        private readonly Queue<Tile> connectedQueue = new Queue<Tile>();
        private readonly Queue<Tile> disconnectedQueue = new Queue<Tile>();
        private readonly ITileLabelingStrategy strategy;
        private readonly Action<Tile> updateViewAction;

        public FloodFiller(int processCountPerFrame, ITileLabelingStrategy strategy, Action<Tile> updateViewAction)
        {
            this.processCountPerFrame = processCountPerFrame;
            this.strategy = strategy;
            this.updateViewAction = updateViewAction;
        }

        public void Reset()
        {
            connectedQueue.Clear();
            disconnectedQueue.Clear();
            currentLabel = 1;
            processCount = 0;
        }

        public void Add(Tile tile)
        {
            disconnectedQueue.Enqueue(tile);
        }

        /// <summary>
        /// Does nothing when no seed was added, keeping the previous timestamp; otherwise the first
        /// seed will be filled with the current label.
        /// </summary>
        public void Start(int timestamp)
        {
            if (disconnectedQueue.Count <= 0)
            {
                return;
            }

            this.timestamp = timestamp;
            connectedQueue.Enqueue(disconnectedQueue.Dequeue());
        }

        public bool IsDone()
        {
            return connectedQueue.Count == 0 && disconnectedQueue.Count == 0;
        }

        public void Update()
        {
            // Seeds are only drawn once the current region is exhausted, so each region is
            // finished before the next begins.
            if (connectedQueue.Count == 0 && disconnectedQueue.Count > 0)
            {
                ProcessDisconnectedQueue();
            }

            ProcessConnectedQueue();
        }

        private void ProcessConnectedQueue()
        {
            while (connectedQueue.Count > 0)
            {
                Tile tile = connectedQueue.Dequeue();
                // A tile can be queued more than once by different neighbors, so tiles already
                // labeled in this run are skipped.
                if (strategy.GetTimestamp(tile) >= timestamp)
                {
                    continue;
                }

                var tileGrid = tile.Grid;

                // Dividers always get label 0, regardless of which region reached them.
                bool divider = strategy.IsDivider(tile);
                if (divider)
                {
                    strategy.MarkLabel(tile, 0, timestamp);
                }
                else
                {
                    strategy.MarkLabel(tile, currentLabel, timestamp);
                }

                updateViewAction?.Invoke(tile);

                // A null neighbor is reported to the strategy as an edge of the current tile
                // rather than queued.
                var north = tileGrid.GetTile(tile.Position.x, tile.Position.y + 1);
                AddToQueue(tile, north, divider);

                var south = tileGrid.GetTile(tile.Position.x, tile.Position.y - 1);
                AddToQueue(tile, south, divider);

                var east = tileGrid.GetTile(tile.Position.x + 1, tile.Position.y);
                AddToQueue(tile, east, divider);

                var west = tileGrid.GetTile(tile.Position.x - 1, tile.Position.y);
                AddToQueue(tile, west, divider);

                processCount++;

                // Example: with a budget of 50, the 50th tile processed returns early and the
                // remaining queued tiles wait for the next Update.
                if (processCount >= processCountPerFrame)
                {
                    processCount = 0;
                    return;
                }
            }
        }

        private void ProcessDisconnectedQueue()
        {
            while (disconnectedQueue.Count > 0)
            {
                Tile tile = disconnectedQueue.Dequeue();
                if (strategy.GetTimestamp(tile) >= timestamp)
                {
                    continue;
                }

                // Divider seeds keep the current number because dividers are marked 0 anyway; only
                // non-divider seeds open a new region.
                if (!strategy.IsDivider(tile))
                {
                    currentLabel++;
                }

                connectedQueue.Enqueue(tile);
                // Moves at most one fresh seed per call, discarding stale ones on the way.
                return;
            }
        }

        private void AddToQueue(Tile currentTile, Tile neighbor, bool divider)
        {
            if (neighbor == null)
            {
                strategy.ProcessEdge(currentTile);
                return;
            }

            if (strategy.GetTimestamp(neighbor) >= timestamp)
            {
                return;
            }

            // A neighbor with the same divider state joins this region; otherwise it becomes a
            // seed for a later region.
            if (strategy.IsDivider(neighbor) == divider)
            {
                connectedQueue.Enqueue(neighbor);
            }
            else
            {
                disconnectedQueue.Enqueue(neighbor);
            }
        }
    }
}
