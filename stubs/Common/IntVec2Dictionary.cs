// Stand-in for the maker's Common.IntVec2Dictionary<V>: values keyed by integer 2D coordinates.
using System;
using System.Collections.Generic;
using Common.Math;

namespace Common
{
    public class IntVec2Dictionary<V>
    {
        private readonly Dictionary<(int, int), V> map = new Dictionary<(int, int), V>();

        public void Add(int x, int y, V value)
        {
            map.Add((x, y), value);
        }

        public void Add(IntVector2 position, V value)
        {
            Add(position.x, position.y, value);
        }

        public bool Contains(IntVector2 position)
        {
            return map.ContainsKey((position.x, position.y));
        }

        public V Get(int x, int y)
        {
            return map[(x, y)];
        }

        public V Get(IntVector2 position)
        {
            return Get(position.x, position.y);
        }

        public bool TryGet(int x, int y, out V value)
        {
            return map.TryGetValue((x, y), out value);
        }

        public bool TryGet(IntVector2 position, out V value)
        {
            return TryGet(position.x, position.y, out value);
        }

        public void TraverseItems(Action<V> visitor)
        {
            foreach (V value in map.Values)
            {
                visitor(value);
            }
        }
    }
}
