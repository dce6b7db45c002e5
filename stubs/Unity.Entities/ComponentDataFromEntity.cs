// Stand-in for Unity.Entities' ComponentDataFromEntity<T>: reads and writes one component type by entity.
namespace Unity.Entities
{
    public struct ComponentDataFromEntity<T> where T : struct, IComponentData
    {
        private readonly EntityManager entityManager;

        internal ComponentDataFromEntity(EntityManager entityManager)
        {
            this.entityManager = entityManager;
        }

        public T this[Entity entity]
        {
            get => entityManager.GetComponentData<T>(entity);
            set => entityManager.SetComponentData(entity, value);
        }
    }
}
