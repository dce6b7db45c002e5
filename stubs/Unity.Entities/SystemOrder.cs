// Stand-in for Unity.Entities' default world bootstrap: finds every system class in the loaded assemblies and orders them by group, then UpdateBefore/UpdateAfter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Unity.Entities
{
    internal static class SystemOrder
    {
        internal static List<Type> Resolve()
        {
            var systemTypes = FindSystemTypes();
            var ordered = new List<Type>();
            foreach (var group in systemTypes.GroupBy(GroupRank).OrderBy(g => g.Key))
            {
                ordered.AddRange(SortTopologically(group.ToList()));
            }
            return ordered;
        }

        private static List<Type> FindSystemTypes()
        {
            var stubsAssembly = typeof(ComponentSystemBase).Assembly;
            var stubsName = stubsAssembly.GetName().Name;
            var result = new List<Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != stubsAssembly && assembly.GetReferencedAssemblies().All(name => name.Name != stubsName))
                {
                    continue;
                }
                foreach (var type in LoadableTypes(assembly))
                {
                    // Unlike Unity's bootstrap, no DisableAutoCreation attribute is checked, so
                    // every concrete system type found is created.
                    if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && typeof(ComponentSystemBase).IsAssignableFrom(type))
                    {
                        result.Add(type);
                    }
                }
            }
            return result;
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
        }

        private static int GroupRank(Type systemType)
        {
            var groupType = systemType.GetCustomAttribute<UpdateInGroupAttribute>()?.GroupType;
            if (groupType == typeof(InitializationSystemGroup))
            {
                return 0;
            }
            // Any other group, custom ones included, ranks with the simulation systems and is
            // sorted among them. Unity would instead run a custom group's systems together inside
            // that group.
            return groupType == typeof(PresentationSystemGroup) ? 2 : 1;
        }

        private static List<Type> SortTopologically(List<Type> types)
        {
            var successors = types.ToDictionary(type => type, _ => new List<Type>());
            var predecessorCount = types.ToDictionary(type => type, _ => 0);

            void AddEdge(Type before, Type after)
            {
                if (before == after || !successors.ContainsKey(before) || !successors.ContainsKey(after))
                {
                    return;
                }
                successors[before].Add(after);
                predecessorCount[after]++;
            }

            foreach (var type in types)
            {
                foreach (var attribute in type.GetCustomAttributes<UpdateBeforeAttribute>())
                {
                    AddEdge(type, attribute.SystemType);
                }
                foreach (var attribute in type.GetCustomAttributes<UpdateAfterAttribute>())
                {
                    AddEdge(attribute.SystemType, type);
                }
            }

            var ready = new SortedSet<Type>(types.Where(type => predecessorCount[type] == 0), Comparer<Type>.Create((a, b) => string.CompareOrdinal(a.AssemblyQualifiedName, b.AssemblyQualifiedName)));
            var ordered = new List<Type>();
            while (ready.Count > 0)
            {
                var next = ready.Min;
                ready.Remove(next);
                ordered.Add(next);
                foreach (var successor in successors[next])
                {
                    if (--predecessorCount[successor] == 0)
                    {
                        ready.Add(successor);
                    }
                }
            }

            if (ordered.Count != types.Count)
            {
                throw new InvalidOperationException("Systems' UpdateBefore/UpdateAfter attributes form a cycle.");
            }
            return ordered;
        }
    }
}
