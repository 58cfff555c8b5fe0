using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class TaskExtensions
{
    /// <summary>Blocks until the task ends and returns its result, throwing its own exception rather than an AggregateException.</summary>
    public static T GetSynchronousResult<T>(this Task<T> task) => task.GetAwaiter().GetResult();

    /// <summary>Blocks until the task ends, throwing its own exception rather than an AggregateException.</summary>
    public static void GetSynchronousResult(this Task task) => task.GetAwaiter().GetResult();

    public static void WaitSynchronously(this Task task) => task.GetAwaiter().GetResult();

    /// <summary>
    /// Lets the task run on; if it fails, its exception is rethrown where an async void method
    /// throws (the synchronization context or the thread pool), so it isn't lost.
    /// </summary>
    public static async void AwaitTaskToPropagateExceptions(this Task task)
    {
        await task.ConfigureAwait(false);
    }

    /// <summary>Lets the task run on and observes a failure so that it goes unnoticed.</summary>
    public static void FireAndForget(this Task task)
    {
        task.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
    }

    /// <summary>A cancelled task counts as completed; other failures still throw.</summary>
    public static async Task IgnoreCancellationException(this Task task)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
        }
    }

    public static async Task<T?> IgnoreCancellationException<T>(this Task<T> task)
    {
        try
        {
            return await task.ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return default;
        }
    }
}
