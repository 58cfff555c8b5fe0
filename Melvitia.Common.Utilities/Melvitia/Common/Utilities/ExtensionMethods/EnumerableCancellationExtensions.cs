using System.Collections.Generic;
using System.Threading;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class EnumerableCancellationExtensions
{
    /// <summary>
    /// The items of the sequence, checking the token before each one: a cancelled token stops the
    /// enumeration with OperationCanceledException.
    /// </summary>
    public static IEnumerable<T> WithCancellation<T>(this IEnumerable<T> source, CancellationToken cancellationToken)
    {
        foreach (T item in source)
        {
            cancellationToken.ThrowIfCancellationRequested();
            yield return item;
        }
    }
}
