using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Common.Collections;

/// <summary>A set that many threads may read and change at once.</summary>
public class ConcurrentSet<T> : ICollection<T>, IReadOnlyCollection<T>
{
    private readonly ConcurrentDictionary<T, byte> _items;

    public ConcurrentSet()
    {
        _items = new ConcurrentDictionary<T, byte>();
    }

    public ConcurrentSet(IEqualityComparer<T> comparer)
    {
        _items = new ConcurrentDictionary<T, byte>(comparer);
    }

    public ConcurrentSet(IEnumerable<T> items, IEqualityComparer<T>? comparer = null)
    {
        _items = new ConcurrentDictionary<T, byte>(items.Select(i => new KeyValuePair<T, byte>(i, 0)), comparer ?? EqualityComparer<T>.Default);
    }

    public int Count => _items.Count;

    public bool IsEmpty => _items.IsEmpty;

    bool ICollection<T>.IsReadOnly => false;

    /// <summary>Adds the item; false when it was there already.</summary>
    public bool Add(T item) => _items.TryAdd(item, 0);

    /// <inheritdoc cref="Add"/>
    public bool TryAdd(T item) => _items.TryAdd(item, 0);

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
            _items.TryAdd(item, 0);
    }

    /// <summary>Removes the item; false when it wasn't there.</summary>
    public bool Remove(T item) => _items.TryRemove(item, out _);

    /// <inheritdoc cref="Remove"/>
    public bool TryRemove(T item) => _items.TryRemove(item, out _);

    public bool Contains(T item) => _items.ContainsKey(item);

    public void Clear() => _items.Clear();

    public T[] ToArray() => _items.Keys.ToArray();

    void ICollection<T>.Add(T item) => Add(item);

    public void CopyTo(T[] array, int arrayIndex) => _items.Keys.CopyTo(array, arrayIndex);

    public IEnumerator<T> GetEnumerator() => _items.Keys.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
