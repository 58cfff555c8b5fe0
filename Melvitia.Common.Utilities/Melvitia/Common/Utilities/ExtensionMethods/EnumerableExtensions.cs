using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class EnumerableExtensions
{
    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> source)
        where T : class
        => source.Where(x => x != null)!;

    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> source)
        where T : struct
        => source.Where(x => x.HasValue).Select(x => x!.Value);

    /// <summary>The texts that occur more than once (by the comparer), each once.</summary>
    public static IEnumerable<string> GetDuplicateStrings(this IEnumerable<string> source, IEqualityComparer<string> comparer)
        => source.GroupBy(s => s, comparer).Where(g => g.Skip(1).Any()).Select(g => g.Key).ToList();

    /// <summary>Hides the concrete collection behind a lazily read sequence.</summary>
    public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> source)
    {
        foreach (var item in source)
        {
            yield return item;
        }
    }

    /// <summary>The item as a one-element sequence (a null item included).</summary>
    public static IEnumerable<T> Yield<T>(this T item) => new[] { item };

    /// <summary>The index of the first item that matches, or -1.</summary>
    public static int FindIndex<T>(this IReadOnlyList<T> source, System.Func<T, bool> predicate)
    {
        for (var i = 0; i < source.Count; i++)
        {
            if (predicate(source[i]))
            {
                return i;
            }
        }

        return -1;
    }
}
