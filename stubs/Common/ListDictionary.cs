// Stand-in for the maker's Common.ListDictionary<K, V>: a dictionary that also keeps its values in a list.
using System.Collections.Generic;

namespace Common
{
    public class ListDictionary<K, V>
    {
        private readonly Dictionary<K, V> map = new Dictionary<K, V>();
        private readonly List<V> list = new List<V>();

        public void Add(K key, V value)
        {
            map.Add(key, value);
            list.Add(value);
        }

        public bool ContainsKey(K key)
        {
            return map.ContainsKey(key);
        }

        public V Find(K key)
        {
            map.TryGetValue(key, out V value);
            return value;
        }

        public void Remove(K key)
        {
            if (map.TryGetValue(key, out V value))
            {
                map.Remove(key);
                list.Remove(value);
            }
        }

        public void Clear()
        {
            map.Clear();
            list.Clear();
        }

        public int Count => map.Count;

        public IReadOnlyList<V> ListEntries => list;
    }
}
