namespace Melvitia.Server.Services.DesktopConnectorService.v7
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Hands a converted list to the inner service as a plain sequence, so the callee can neither
    /// cast it back to the list nor change it.
    /// </summary>
    internal sealed class HackyArrayConverter<T> : IEnumerable<T>
    {
        private readonly List<T> _items;

        public HackyArrayConverter(List<T> items)
        {
            _items = items;
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
