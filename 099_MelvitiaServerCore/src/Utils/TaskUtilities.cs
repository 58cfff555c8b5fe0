/*
 * Blocks on a task until it finishes or is cancelled, and maps cancellation to a fallback result
 * supplied by the caller. A separate helper disposes an object once a task ends, without blocking
 * the caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Server.Core.Providers;


namespace Melvitia.Server.Core.Utils
{
    internal static class TaskUtilities
    {
        [return: NotNullIfNotNull("resultForCancellation")]
        public static T WaitForTaskCompletionOrCancellation<T>(Task<T> task, CoreProvider.CoreProgressMonitor progressMonitor, T resultForCancellation) where T : class
        {
            try
            {
                return WaitForTaskCompletionOrCancellationNullable(task, progressMonitor.CancellationToken, resultForCancellation);
            }
            catch
            {
                // Any exception that escapes the inner wait, such as a task fault, marks the
                // monitor's steps failed and is then rethrown with its stack intact.
                progressMonitor.StepsFailed();
                throw;
            }
        }

        [return: NotNullIfNotNull("resultForCancellation")]
        private static T WaitForTaskCompletionOrCancellationNullable<T>(Task<T> task, CancellationToken cancellationToken, T resultForCancellation) where T : class
        {
            try
            {
                // Wait throws OperationCanceledException when the token fires first, and
                // AggregateException when the task faulted or was itself cancelled. Faults that do
                // not wrap a cancellation propagate to the caller.
                task.Wait(cancellationToken);
                return task.Result;
            }
            catch (AggregateException e) when (e.InnerException is OperationCanceledException)
            {
                return resultForCancellation;
            }
            catch (OperationCanceledException)
            {
                try
                {
                    // If the task has run to completion in the meantime, this second wait with the
                    // same token returns its result. Otherwise the cancellation again yields
                    // resultForCancellation.
                    task.Wait(cancellationToken);
                    return task.Result;
                }
                catch (OperationCanceledException)
                {
                    return resultForCancellation;
                }
                catch (AggregateException e)
                {
                    // A task that was itself cancelled surfaces as an AggregateException wrapping
                    // the cancellation; an OperationCanceledException or any subclass is treated
                    // as cancellation.
                    if (e.InnerException is OperationCanceledException) { return resultForCancellation; }
                    throw;
                }
            }
        }

        /// <summary>
        /// Being async void, the call returns at the first await. The object is disposed after the
        /// task ends, whether it succeeds, faults or is cancelled. The task's exceptions are
        /// swallowed, so none reaches the synchronization context.
        /// </summary>
        public static async void DisposeObjectOnTaskCompletion(Task task, IDisposable disposableObject)
        {
            try
            {
                await task;
            }
            catch
            {
                // swallow exceptions
            }
            finally
            {
                disposableObject.Dispose();
            }
        }
    }
}
