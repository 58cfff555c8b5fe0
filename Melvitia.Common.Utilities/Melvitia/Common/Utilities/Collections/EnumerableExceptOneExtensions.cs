using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Collections;

public static class EnumerableExceptOneExtensions
{
    /// <summary>
    /// The sequence without the first item equal to the given one; later equal items stay. A
    /// sequence without such an item comes back whole.
    /// </summary>
    public static IEnumerable<T> ExceptOne<T>(this IEnumerable<T> source, T item, IEqualityComparer<T>? comparer = null)
    {
        comparer ??= EqualityComparer<T>.Default;
        var removed = false;
        foreach (var element in source)
        {
            if (!removed && comparer.Equals(element, item))
            {
                removed = true;
                continue;
            }

            yield return element;
        }
    }
}
