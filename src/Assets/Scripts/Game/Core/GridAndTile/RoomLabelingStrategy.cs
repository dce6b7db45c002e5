/*
 * Sets the room rules for tile labeling. Physical blockers and doors divide rooms. Each label is
 * stored on the tile and also sent to ECS as a new entity carrying Signal and MarkRoomLabel.
 * Labels met on edge tiles are recorded as outdoor, and IsIndoor tells rooms apart from them.
 */
using System.Collections.Generic;
using Common;
using CommonEcs;
using Unity.Entities;
using Unity.Mathematics;

namespace Game {
    public class RoomLabelingStrategy : ITileLabelingStrategy {
        private readonly HashSet<(int, int)> outdoorLabels = new HashSet<(int, int)>();

        public bool IsDivider(Tile tile) {
            return tile.HasPhysicalBlocker || tile.Contains(TileLayers.DOOR);
        }

        public bool ShouldFlood(ObjectData objectData, int tileFlag) {
            // Mirrors IsDivider for one layout cell of an object: either its flags carry
            // PHYSICAL_BLOCKER or the object sits on the door layer.
            return (tileFlag & TileItemLayout.PHYSICAL_BLOCKER) > 0 || TileLayers.DOOR.EqualsFast(objectData.TileData.TileLayer);
        }

        public void MarkLabel(Tile tile, int label, int timestamp) {
            tile.MarkRoomLabel(label, timestamp);
            // One entity is created per marked tile in the default injection world, so that world
            // must already exist when labeling runs.
            var entityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            var entity = entityManager.CreateEntity(typeof(Signal), typeof(MarkRoomLabel));
            entityManager.SetComponentData(entity, new MarkRoomLabel(new int2(tile.Position.x, tile.Position.y), label, timestamp));
        }

        public int GetLabel(Tile tile) {
            return tile.RoomLabel;
        }

        public int GetTimestamp(Tile tile) {
            return tile.RoomLabelTimestamp;
        }

        public void ProcessEdge(Tile edgeTile) {
            outdoorLabels.Add((edgeTile.RoomLabel, edgeTile.RoomLabelTimestamp));
        }

        public bool IsIndoor(int label, int timestamp) {
            // Label 0 always counts as indoor. Any other label is outdoor only if the exact
            // (label, timestamp) pair came from ProcessEdge: with (5, 12) recorded, (5, 13) is
            // still indoor.
            return label == 0 || !outdoorLabels.Contains((label, timestamp));
        }
    }
}
