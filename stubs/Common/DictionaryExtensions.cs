// Stand-in for the maker's Common.DictionaryExtensions: look-ups that give default / NONE when the key is missing.
using System.Collections.Generic;

namespace Common
{
    public static class DictionaryExtensions
    {
        public static V Find<K, V>(this Dictionary<K, V> dictionary, K key)
        {
            dictionary.TryGetValue(key, out V value);
            return value;
        }

        public static Option<V> FindAsOption<K, V>(this Dictionary<K, V> dictionary, K key) where V : class
        {
            return dictionary.TryGetValue(key, out V value) && value != null ? Option<V>.Some(value) : Option<V>.NONE;
        }
    }
}
