/*
 * Helpers that write or read an IDictionary key without throwing when the key is absent.
 */
using System.Collections.Generic;

namespace Telvelor.Extensions
{
    public static class DictionaryExtensions
    {
        public static void AddOrUpdate<K, V>(this IDictionary<K, V> dict, K key, V value)
        {
            if (dict.ContainsKey(key))
                dict[key] = value;
            else
                dict.Add(key, value);
        }

        public static V GetOrDefault<K, V>(this IDictionary<K, V> dict, K key)
        {
            // Falls back to default(V); for example, a missing int key gives 0 and a missing
            // reference-type key gives null.
            return dict.GetOrDefault(key, default(V));
        }

        public static V GetOrDefault<K, V>(this IDictionary<K, V> dict, K key, V defaultValue)
        {
            V ret;
            return dict.TryGetValue(key, out ret) ? ret : defaultValue;
        }
    }
}
