// Stand-in for Unity.Entities' ComponentSystemBase: a system of a World; it updates only while one of its queries matches (or when it has none).
using System.Collections.Generic;

namespace Unity.Entities
{
    public abstract class ComponentSystemBase
    {
        private readonly List<EntityQuery> queries = new List<EntityQuery>();

        public World World { get; private set; }

        public EntityManager EntityManager => World.EntityManager;

        protected virtual void OnCreate()
        {
        }

        protected EntityQuery GetEntityQuery(params ComponentType[] componentTypes)
        {
            var query = new EntityQuery(EntityManager, componentTypes);
            queries.Add(query);
            return query;
        }

        protected ComponentTypeHandle<T> GetComponentTypeHandle<T>(bool isReadOnly = false) where T : struct, IComponentData
        {
            // isReadOnly is ignored here; Unity uses it to mark the handle read-only for job
            // safety checks.
            return new ComponentTypeHandle<T>();
        }

        protected ComponentDataFromEntity<T> GetComponentDataFromEntity<T>(bool isReadOnly = false) where T : struct, IComponentData
        {
            return new ComponentDataFromEntity<T>(EntityManager);
        }

        internal void Create(World world)
        {
            World = world;
            OnCreate();
        }

        internal void Update()
        {
            if (ShouldRun())
            {
                RunUpdate();
            }
        }

        internal abstract void RunUpdate();

        private bool ShouldRun()
        {
            if (queries.Count == 0)
            {
                return true;
            }
            foreach (var query in queries)
            {
                if (!query.IsEmpty)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
