using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Helpers over sequences and lists.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Copies the items, in order, into a keyed collection.
        /// </summary>
        public static KeyedCollectionEx<TKey, TItem> ToKeyedCollection<TKey, TItem>(this IEnumerable<TItem> items, Func<TItem, TKey> keySelector, IEqualityComparer<TKey> comparer = null)
        {
            Check.IsNotNull(items, nameof(items));
            var result = new KeyedCollectionEx<TKey, TItem>(keySelector, comparer);
            foreach (TItem item in items)
            {
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Binary search of a list sorted by <see cref="IComparable{T}"/>: the index of the item, or
        /// the bitwise complement of the index where it would be inserted.
        /// </summary>
        public static int BinarySearch<T>(this IList<T> list, T item)
            where T : IComparable<T>
        {
            Check.IsNotNull(list, nameof(list));
            int low = 0;
            int high = list.Count - 1;
            while (low <= high)
            {
                int middle = low + ((high - low) / 2);
                int order = list[middle].CompareTo(item);
                if (order == 0)
                {
                    return middle;
                }

                if (order < 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }

            return ~low;
        }

        /// <summary>
        /// True when two items give the same key.
        /// </summary>
        public static bool AnyDuplicates<T, TKey>(this IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            Check.IsNotNull(items, nameof(items));
            Check.IsNotNull(keySelector, nameof(keySelector));
            var seen = new HashSet<TKey>();
            return items.Any(item => !seen.Add(keySelector(item)));
        }

        public static IReadOnlyCollection<T> AsReadOnlyCollection<T>(this IEnumerable<T> items)
        {
            Check.IsNotNull(items, nameof(items));
            return new ReadOnlyCollection<T>(items.ToList());
        }

        /// <summary>
        /// A read-only copy of the items.
        /// </summary>
        public static IReadOnlyList<T> ToReadOnly<T>(this IEnumerable<T> items)
        {
            Check.IsNotNull(items, nameof(items));
            return new ReadOnlyCollection<T>(items.ToList());
        }

        /// <summary>
        /// The items, or an empty sequence for null.
        /// </summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items) => items ?? Enumerable.Empty<T>();

        /// <summary>
        /// A new list holding just the item.
        /// </summary>
        public static List<T> IntoList<T>(this T item) => new List<T> { item };

        /// <summary>
        /// A sequence holding just the item.
        /// </summary>
        public static IEnumerable<T> ToEnumerableOfOne<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// The list stored under the key, or an empty list when there is none.
        /// </summary>
        public static IReadOnlyList<TValue> GetListOrEmpty<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key)
        {
            Check.IsNotNull(dictionary, nameof(dictionary));
            return dictionary.TryGetValue(key, out List<TValue> list) && list != null ? list : (IReadOnlyList<TValue>)Array.Empty<TValue>();
        }
    }
}
