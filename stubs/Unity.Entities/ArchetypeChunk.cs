// Stand-in for Unity.Entities' ArchetypeChunk: a block of entities (here one chunk holds every entity of a query).
using Unity.Collections;

namespace Unity.Entities
{
    public readonly struct ArchetypeChunk
    {
        private readonly EntityManager entityManager;
        private readonly Entity[] entities;

        internal ArchetypeChunk(EntityManager entityManager, Entity[] entities)
        {
            this.entityManager = entityManager;
            this.entities = entities;
        }

        public int Count => entities.Length;

        public NativeArray<T> GetNativeArray<T>(ComponentTypeHandle<T> typeHandle) where T : struct, IComponentData
        {
            // Copies the components, so writes don't reach entities; Unity's array aliases chunk
            // memory.
            var values = new T[entities.Length];
            for (int i = 0; i < entities.Length; i++)
            {
                values[i] = entityManager.GetComponentData<T>(entities[i]);
            }
            return new NativeArray<T>(values, Allocator.Temp);
        }
    }
}
