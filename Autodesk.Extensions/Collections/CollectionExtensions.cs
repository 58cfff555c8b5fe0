using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Extensions.Collections
{
    /// <summary>
    /// Helpers over collections and dictionaries.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            Check.IsNotNull(items, nameof(items));
            Check.IsNotNull(action, nameof(action));
            foreach (T item in items)
            {
                action(item);
            }
        }

        public static HashSet<T> AsHashSet<T>(this IEnumerable<T> items)
        {
            Check.IsNotNull(items, nameof(items));
            return new HashSet<T>(items);
        }

        /// <summary>
        /// Adds the value to the collection stored under the key, creating the collection first when
        /// the key is new.
        /// </summary>
        public static void AddToValueCollection<TKey, TCollection, TValue>(this IDictionary<TKey, TCollection> dictionary, TKey key, TValue value)
            where TCollection : ICollection<TValue>, new()
        {
            Check.IsNotNull(dictionary, nameof(dictionary));
            if (!dictionary.TryGetValue(key, out TCollection collection))
            {
                collection = new TCollection();
                dictionary.Add(key, collection);
            }

            collection.Add(value);
        }

        /// <summary>
        /// Splits the items into consecutive arrays of <paramref name="size"/> items; the last may be
        /// shorter.
        /// </summary>
        public static IEnumerable<T[]> Chunk<T>(this IEnumerable<T> items, int size)
        {
            Check.IsNotNull(items, nameof(items));
            Check.IsPositive(size, nameof(size));
            return ChunkIterator(items, size);
        }

        private static IEnumerable<T[]> ChunkIterator<T>(IEnumerable<T> items, int size)
        {
            var chunk = new List<T>(size);
            foreach (T item in items)
            {
                chunk.Add(item);
                if (chunk.Count == size)
                {
                    yield return chunk.ToArray();
                    chunk.Clear();
                }
            }

            if (chunk.Count > 0)
            {
                yield return chunk.ToArray();
            }
        }

        /// <summary>
        /// Sets the value of <paramref name="key"/> to <paramref name="newValue"/> when it is absent
        /// or different, giving the previous value; false when it already held that value.
        /// </summary>
        public static bool TryChangeParent<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, out TValue previousValue, TValue newValue)
        {
            Check.IsNotNull(dictionary, nameof(dictionary));
            if (dictionary.TryGetValue(key, out previousValue) && EqualityComparer<TValue>.Default.Equals(previousValue, newValue))
            {
                return false;
            }

            dictionary[key] = newValue;
            return true;
        }
    }
}
