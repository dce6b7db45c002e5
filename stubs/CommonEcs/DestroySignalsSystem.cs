// Stand-in for the maker's CommonEcs signal clean-up: first system of a frame; destroys the signal entities it found on its previous update.
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;

namespace CommonEcs
{
    [UpdateInGroup(typeof(InitializationSystemGroup))]
    internal sealed class DestroySignalsSystem : ComponentSystem
    {
        private readonly List<Entity> seenSignals = new List<Entity>();
        private EntityQuery query;

        protected override void OnCreate()
        {
            query = GetEntityQuery(ComponentType.ReadOnly<Signal>());
        }

        protected override void OnUpdate()
        {
            foreach (var entity in seenSignals)
            {
                EntityManager.DestroyEntity(entity);
            }
            seenSignals.Clear();

            var signals = query.ToEntityArray(Allocator.Temp);
            for (int i = 0; i < signals.Length; i++)
            {
                seenSignals.Add(signals[i]);
            }
        }
    }
}
