using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Extensions
{
    /// <summary>
    /// Exposes a collection for enumeration only, so the receiver cannot cast it back and change it.
    /// </summary>
    public sealed class ReadOnlyEnumerable<T> : IReadOnlyCollection<T>
    {
        private readonly IReadOnlyCollection<T> _items;

        public ReadOnlyEnumerable(IReadOnlyCollection<T> items)
        {
            _items = Check.IsNotNull(items, nameof(items));
        }

        public int Count => _items.Count;

        public IEnumerator<T> GetEnumerator()
        {
            foreach (T item in _items)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
