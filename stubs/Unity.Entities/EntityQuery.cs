// Stand-in for Unity.Entities' EntityQuery: the entities that hold every named component type.
using System.Collections.Generic;
using Unity.Collections;

namespace Unity.Entities
{
    public sealed class EntityQuery
    {
        private readonly EntityManager entityManager;
        private readonly ComponentType[] types;

        internal EntityQuery(EntityManager entityManager, ComponentType[] types)
        {
            this.entityManager = entityManager;
            this.types = types;
        }

        public NativeArray<ArchetypeChunk> CreateArchetypeChunkArray(Allocator allocator)
        {
            var entities = Match();
            // All matches go into one chunk, or none when empty; Unity splits them by archetype
            // and chunk size.
            var chunks = entities.Count == 0
                ? new ArchetypeChunk[0]
                : new[] { new ArchetypeChunk(entityManager, entities.ToArray()) };
            return new NativeArray<ArchetypeChunk>(chunks, allocator);
        }

        public NativeArray<Entity> ToEntityArray(Allocator allocator)
        {
            return new NativeArray<Entity>(Match().ToArray(), allocator);
        }

        internal bool IsEmpty => Match().Count == 0;

        internal List<Entity> Match()
        {
            return entityManager.Match(types);
        }
    }
}
