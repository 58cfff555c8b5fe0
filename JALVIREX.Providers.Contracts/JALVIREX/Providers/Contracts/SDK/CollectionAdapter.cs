using System.Collections;
using System.Collections.Generic;

namespace JALVIREX.Providers.Contracts.SDK
{
    /// <summary>
    /// Hands a list on as a plain sequence, so that the receiver sees only its items, not the list type.
    /// </summary>
    public sealed class CollectionAdapter<T> : IEnumerable<T>
    {
        private readonly IList<T> _items;

        public CollectionAdapter(IList<T> items) => _items = items;

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
