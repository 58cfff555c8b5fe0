using System.Collections;
using System.Collections.Generic;

namespace JALVIREX.Addins.Common.Utils
{
    /// <summary>
    /// A read-only sequence over the given items, handed to result objects as their collection.
    /// </summary>
    public class SimpleEnumerable<T> : IEnumerable<T>
    {
        private readonly T[] _items;

        public SimpleEnumerable(T[] items) => _items = items ?? new T[0];

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
