using System.Collections;
using System.Collections.Generic;

namespace Melvitia.Common.Utilities;

/// <summary>A sequence of exactly one item.</summary>
public sealed class SingleEnumerable<T> : IEnumerable<T>
{
    private readonly T _item;

    public SingleEnumerable(T item)
    {
        _item = item;
    }

    public IEnumerator<T> GetEnumerator()
    {
        yield return _item;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
