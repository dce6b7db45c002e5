/*
 * Request data naming a tile position and the room label and timestamp to store there;
 * MarkRoomHandlerSystem copies label and timestamp into that cell's RoomLabel.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    public readonly struct MarkRoomLabel : IComponentData
    {
        public readonly int2 tilePosition;
        public readonly int label;
        public readonly int timestamp;

        public MarkRoomLabel(int2 tilePosition, int label, int timestamp)
        {
            this.tilePosition = tilePosition;
            this.label = label;
            this.timestamp = timestamp;
        }
    }
}
