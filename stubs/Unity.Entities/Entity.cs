// Stand-in for Unity.Entities' Entity: an id (index and version) that the EntityManager keys components by.
using System;

namespace Unity.Entities
{
    /// <summary>
    /// Unlike Unity's Entity, this has readonly Index and Version and no CompareTo.
    /// </summary>
    public readonly struct Entity : IEquatable<Entity>
    {
        public static readonly Entity Null = new Entity();

        public readonly int Index;
        public readonly int Version;

        public Entity(int index, int version)
        {
            Index = index;
            Version = version;
        }

        public bool Equals(Entity other)
        {
            return Index == other.Index && Version == other.Version;
        }

        public override bool Equals(object obj)
        {
            return obj is Entity other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Index, Version);
        }

        public override string ToString()
        {
            return $"Entity({Index}:{Version})";
        }
    }
}
