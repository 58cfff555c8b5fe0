using System.Collections.Generic;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Helpers over dictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Copies the pairs into the dictionary; a key already there takes the new value.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            Check.IsNotNull(dictionary, nameof(dictionary));
            Check.IsNotNull(pairs, nameof(pairs));
            foreach (KeyValuePair<TKey, TValue> pair in pairs)
            {
                dictionary[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Removes the key and returns its value, or the default value when the key was not there.
        /// </summary>
        public static TValue TryRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            Check.IsNotNull(dictionary, nameof(dictionary));
            if (dictionary.TryGetValue(key, out TValue value))
            {
                dictionary.Remove(key);
                return value;
            }

            return default;
        }
    }
}
