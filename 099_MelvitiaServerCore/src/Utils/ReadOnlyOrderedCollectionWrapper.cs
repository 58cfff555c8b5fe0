using System.Collections;
using System.Collections.Generic;

namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// A read-only view of a list that keeps its order; the caller cannot cast it back to the list.
    /// </summary>
    internal sealed class ReadOnlyOrderedCollectionWrapper<T> : IReadOnlyList<T>
    {
        private readonly IList<T> _items;

        public ReadOnlyOrderedCollectionWrapper(IList<T> items)
        {
            _items = items;
        }

        public int Count => _items.Count;

        public T this[int index] => _items[index];

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
