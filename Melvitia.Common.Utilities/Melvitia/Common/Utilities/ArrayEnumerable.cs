using System;
using System.Collections;
using System.Collections.Generic;

namespace Melvitia.Common.Utilities;

/// <summary>
/// The items of an array, in order, as a sequence that can't be cast back to the array.
/// </summary>
public sealed class ArrayEnumerable<T> : IEnumerable<T>
{
    private readonly T[] _items;

    public ArrayEnumerable(T[] items)
    {
        _items = items ?? throw new ArgumentNullException(nameof(items));
    }

    public IEnumerator<T> GetEnumerator()
    {
        foreach (T item in _items)
        {
            yield return item;
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
