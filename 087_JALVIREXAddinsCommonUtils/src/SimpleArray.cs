using System.Collections.Generic;

namespace JALVIREX.Addins.Common.Utils
{
    /// <summary>
    /// A read-only list over the given items, handed to result objects as their collection.
    /// </summary>
    public sealed class SimpleArray<T> : SimpleEnumerable<T>, IReadOnlyList<T>
    {
        private readonly T[] _items;

        public SimpleArray(T[] items) : base(items) => _items = items ?? new T[0];

        public int Count => _items.Length;

        public T this[int index] => _items[index];
    }
}
