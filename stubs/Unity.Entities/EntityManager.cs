// Stand-in for Unity.Entities' EntityManager: entities and their components, kept per entity by component type.
using System;
using System.Collections.Generic;

namespace Unity.Entities
{
    public sealed class EntityManager
    {
        private readonly Dictionary<Entity, Dictionary<Type, object>> components = new Dictionary<Entity, Dictionary<Type, object>>();
        private readonly Dictionary<Type, HashSet<Entity>> entitiesByType = new Dictionary<Type, HashSet<Entity>>();
        private int nextIndex = 1;

        internal EntityManager()
        {
        }

        public Entity CreateEntity(params ComponentType[] types)
        {
            // Indices count up from 1 and are never reused, and the version is always 1. Unity
            // instead recycles destroyed indices with a raised version.
            var entity = new Entity(nextIndex++, 1);
            components[entity] = new Dictionary<Type, object>();
            foreach (var componentType in types)
            {
                Put(entity, componentType.type, Activator.CreateInstance(componentType.type));
            }
            return entity;
        }

        public void AddComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            Put(entity, typeof(T), componentData);
        }

        public void SetComponentData<T>(Entity entity, T componentData) where T : struct, IComponentData
        {
            if (!components[entity].ContainsKey(typeof(T)))
            {
                throw new ArgumentException($"{entity} has no component {typeof(T).Name}");
            }
            Put(entity, typeof(T), componentData);
        }

        public T GetComponentData<T>(Entity entity) where T : struct, IComponentData
        {
            return (T)components[entity][typeof(T)];
        }

        public DynamicBuffer<T> AddBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            var elements = new List<T>();
            Put(entity, typeof(T), elements);
            return new DynamicBuffer<T>(elements);
        }

        public DynamicBuffer<T> GetBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return new DynamicBuffer<T>((List<T>)components[entity][typeof(T)]);
        }

        public void DestroyEntity(Entity entity)
        {
            if (!components.Remove(entity, out var entityComponents))
            {
                return;
            }
            foreach (var type in entityComponents.Keys)
            {
                entitiesByType[type].Remove(entity);
            }
        }

        public void DestroyEntity(EntityQuery query)
        {
            foreach (var entity in query.Match())
            {
                DestroyEntity(entity);
            }
        }

        internal List<Entity> Match(ComponentType[] types)
        {
            HashSet<Entity> smallest = null;
            foreach (var componentType in types)
            {
                if (!entitiesByType.TryGetValue(componentType.type, out var set))
                {
                    return new List<Entity>();
                }
                if (smallest == null || set.Count < smallest.Count)
                {
                    smallest = set;
                }
            }

            var result = new List<Entity>();
            foreach (var entity in smallest)
            {
                if (HasAll(entity, types))
                {
                    result.Add(entity);
                }
            }
            result.Sort((a, b) => a.Index.CompareTo(b.Index));
            return result;
        }

        private bool HasAll(Entity entity, ComponentType[] types)
        {
            var entityComponents = components[entity];
            foreach (var componentType in types)
            {
                if (!entityComponents.ContainsKey(componentType.type))
                {
                    return false;
                }
            }
            return true;
        }

        private void Put(Entity entity, Type type, object value)
        {
            components[entity][type] = value;
            if (!entitiesByType.TryGetValue(type, out var set))
            {
                set = new HashSet<Entity>();
                entitiesByType[type] = set;
            }
            set.Add(entity);
        }
    }
}
