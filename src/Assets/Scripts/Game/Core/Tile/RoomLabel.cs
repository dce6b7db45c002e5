/*
 * Room label component on a grid cell entity, paired with the timestamp of the run that wrote it.
 */
using Unity.Entities;

namespace Game
{
    public readonly struct RoomLabel : IComponentData
    {
        public readonly int label;

        // to invalidate label when markers moved
        public readonly int timestamp;

        public RoomLabel(int label, int timestamp)
        {
            this.label = label;
            this.timestamp = timestamp;
        }
    }
}
