using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.Threading;

/// <summary>
/// Runs an asynchronous method to completion on the calling thread: its continuations are queued
/// to this thread instead of the thread pool, so code that needs the caller's thread keeps it.
/// </summary>
public static class AsyncPump
{
    public static void Run(Func<Task> asyncMethod) => Run(async () => { await asyncMethod().ConfigureAwait(true); return true; });

    public static T Run<T>(Func<Task<T>> asyncMethod)
    {
        var previous = SynchronizationContext.Current;
        var context = new SingleThreadContext();
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            var task = asyncMethod();
            task.ContinueWith(_ => context.Complete(), TaskScheduler.Default);
            context.RunOnCurrentThread();
            return task.GetAwaiter().GetResult();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    private sealed class SingleThreadContext : SynchronizationContext
    {
        private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object?>> _queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object?>>();

        public override void Post(SendOrPostCallback d, object? state) => _queue.Add(new KeyValuePair<SendOrPostCallback, object?>(d, state));

        public override void Send(SendOrPostCallback d, object? state) => throw new NotSupportedException("Synchronous sends are not supported.");

        public void RunOnCurrentThread()
        {
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                work.Key(work.Value);
            }
        }

        public void Complete() => _queue.CompleteAdding();
    }
}
