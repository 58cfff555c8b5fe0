using System.Collections.Generic;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

/// <summary>
/// net48 has no ToBlockingEnumerable (.NET 7): this one enumerates the stream, waiting for each item.
/// </summary>
internal static class AsyncEnumerableExtensions
{
    public static IEnumerable<T> ToBlockingEnumerable<T>(this IAsyncEnumerable<T> source)
    {
        var enumerator = source.GetAsyncEnumerator();
        try
        {
            while (enumerator.MoveNextAsync().AsTask().GetAwaiter().GetResult())
                yield return enumerator.Current;
        }
        finally
        {
            enumerator.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
