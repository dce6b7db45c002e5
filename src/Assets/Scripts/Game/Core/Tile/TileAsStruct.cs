/*
 * ECS copy of a tile's data: integer position, a zone gender index, and a byte of flags whose bits
 * are the constants below; Contains reports whether any bit of a given mask is set.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Game
{
    public struct TileAsStruct : IComponentData
    {
        public int2 position;
        public int zoneGenderIndex;

        public byte flags;

        public const byte HAS_PHYSICAL_BLOCKER = 1 << 0;
        public const byte HAS_STUDENT_BLOCKER = 1 << 1;
        public const byte STAFF_ONLY = 1 << 2;

        public bool Contains(byte flag)
        {
            return (flags & flag) > 0;
        }
    }
}
