// Stand-in for Unity.Entities' World: an EntityManager and the systems it updates once a frame, in order.
using System;
using System.Collections.Generic;

namespace Unity.Entities
{
    public sealed class World
    {
        private static World defaultWorld;

        private readonly Dictionary<Type, ComponentSystemBase> systems = new Dictionary<Type, ComponentSystemBase>();
        private readonly List<ComponentSystemBase> updateOrder = new List<ComponentSystemBase>();

        private World()
        {
        }

        public static World DefaultGameObjectInjectionWorld
        {
            get
            {
                // Built lazily here on first access with every system found; Unity creates it
                // during player startup rather than in this getter.
                if (defaultWorld == null)
                {
                    defaultWorld = new World();
                    foreach (var systemType in SystemOrder.Resolve())
                    {
                        defaultWorld.updateOrder.Add(defaultWorld.GetOrCreateSystem(systemType));
                    }
                }
                return defaultWorld;
            }
        }

        public EntityManager EntityManager { get; } = new EntityManager();

        public T GetOrCreateSystem<T>() where T : ComponentSystemBase
        {
            return (T)GetOrCreateSystem(typeof(T));
        }

        public void Update()
        {
            foreach (var system in updateOrder)
            {
                system.Update();
            }
        }

        internal static void DisposeDefaultWorld()
        {
            defaultWorld = null;
        }

        private ComponentSystemBase GetOrCreateSystem(Type systemType)
        {
            if (systems.TryGetValue(systemType, out var system))
            {
                return system;
            }
            system = (ComponentSystemBase)Activator.CreateInstance(systemType, true);
            systems[systemType] = system;
            system.Create(this);
            return system;
        }
    }
}
