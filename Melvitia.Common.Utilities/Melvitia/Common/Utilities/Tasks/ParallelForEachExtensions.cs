using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Tasks;

public static class ParallelForEachExtensions
{
    /// <summary>
    /// Runs body for each item, at most maxDegreeOfParallelism at a time, and completes when all
    /// have. Once the token is cancelled no further item starts and the task ends cancelled. A
    /// failing body does not stop the other items; the first failure is rethrown at the end.
    /// </summary>
    public static async Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, CancellationToken, Task> body, int maxDegreeOfParallelism, CancellationToken cancellationToken)
    {
        if (maxDegreeOfParallelism < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
        }

        using var throttle = new SemaphoreSlim(maxDegreeOfParallelism);
        var running = new List<Task>();
        try
        {
            foreach (var item in source)
            {
                await throttle.WaitAsync(cancellationToken).ConfigureAwait(false);
                running.Add(RunAsync(item));
            }
        }
        finally
        {
            await Task.WhenAll(running.Select(t => t.ContinueWith(_ => { }, TaskScheduler.Default))).ConfigureAwait(false);
        }

        await Task.WhenAll(running).ConfigureAwait(false);
        cancellationToken.ThrowIfCancellationRequested();

        async Task RunAsync(T item)
        {
            try
            {
                await body(item, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                throttle.Release();
            }
        }
    }
}
