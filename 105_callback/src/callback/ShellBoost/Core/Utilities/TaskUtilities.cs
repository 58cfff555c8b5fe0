/*
 * Provides helpers for running tasks. They cover fire-and-forget with a filter of exception types
 * to swallow, running a delegate on a background STA thread and exposing its result as a task, and
 * starting one task per work item with an optional cap on how many run at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace callback.ShellBoost.Core.Utilities
{
	public static class TaskUtilities
	{
		/// <summary>
		/// Observes the task without the caller awaiting it. An exception whose type is assignable
		/// to one of acceptableExceptions is swallowed. Any other exception, or every exception
		/// when the list is empty, is rethrown from this async void method. ConfigureAwait(false)
		/// means the rethrow does not return to the captured context.
		/// </summary>
		public static async void Forget(this Task task, params Type[] acceptableExceptions)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (Exception e)
			{
				if (acceptableExceptions == null || acceptableExceptions.Length == 0)
					throw;

				foreach (Type ae in acceptableExceptions)
				{
					if (ae.IsAssignableFrom(e.GetType()))
						return;
				}

				throw;
			}
		}

		/// <summary>
		/// Same as Forget, except that it resumes on the captured synchronization context, so a
		/// rethrown exception is raised there.
		/// </summary>
		public static async void ForgetAwait(this Task task, params Type[] acceptableExceptions)
		{
			try
			{
				await task;
			}
			catch (Exception e)
			{
				if (acceptableExceptions == null || acceptableExceptions.Length == 0)
					throw;

				foreach (Type ae in acceptableExceptions)
				{
					if (ae.IsAssignableFrom(e.GetType()))
						return;
				}

				throw;
			}
		}

		/// <summary>
		/// Runs func on a new background STA thread, which does not keep the process alive. Its
		/// result or exception completes the returned task.
		/// </summary>
		public static Task<T> StartSTAThreadTask<T>(Func<T> func)
		{
			if (func == null)
				throw new ArgumentNullException(nameof(func));

			var tcs = new TaskCompletionSource<T>();

			var thread = new Thread(() =>
			{
				try
				{
					tcs.SetResult(func());
				}
				catch (Exception e)
				{
					tcs.SetException(e);
				}
			});

			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();

			return tcs.Task;
		}

		public static Task StartSTAThreadTask(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			return StartSTAThreadTask(() =>
			{
				action();
				return true;
			});
		}

		/// <summary>
		/// When already on an STA thread, func runs synchronously. An exception it throws then
		/// propagates directly instead of faulting the returned task.
		/// </summary>
		public static Task<T> EnsureSTAThreadTask<T>(Func<T> func)
		{
			if (func == null)
				throw new ArgumentNullException(nameof(func));

			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				T result = func();
				return Task.FromResult(result);
			}
			else
				return StartSTAThreadTask(func);
		}

		public static Task EnsureSTAThreadTask(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				action();
				return Task.CompletedTask;
			}
			else
				return StartSTAThreadTask(action);
		}

		public static Task RunTasksInParallel<T>(IEnumerable<T> workItems, Func<T, Task> work, int maxDegreeOfParallelism = 0)
		{
			// The cancellation-free overload ignores the token, and no item is skipped for
			// cancellation.
			return RunTasksInParallel(workItems, (t, token) => work(t), CancellationToken.None, maxDegreeOfParallelism);
		}

		public static async Task RunTasksInParallel<T>(IEnumerable<T> workItems, Func<T, CancellationToken, Task> work, CancellationToken cancellationToken, int maxDegreeOfParallelism = 0)
		{
			if (workItems == null)
				throw new ArgumentNullException(nameof(workItems));
			if (work == null)
				throw new ArgumentNullException(nameof(work));

			List<Task> tasks = new List<Task>();

			// A positive maxDegreeOfParallelism is enforced by a semaphore. For example, with a
			// limit of 2 and 5 items, the third item waits until one of the first two finishes and
			// releases its slot.
			if (maxDegreeOfParallelism > 0)
			{
				SemaphoreSlim semaphore = new SemaphoreSlim(maxDegreeOfParallelism);

				foreach (T workItem in workItems)
				{
					// Cancellation only stops new items from starting. Items already running
					// receive the token but are still awaited.
					if (cancellationToken.IsCancellationRequested)
						break;

					await semaphore.WaitAsync().ConfigureAwait(false);

					Task task = Task.Run(async () =>
					{
						try
						{
							await work(workItem, cancellationToken).ConfigureAwait(false);
						}
						finally
						{
							semaphore.Release();
						}
					});

					tasks.Add(task);
				}
			}
			else
			{
				// A zero or negative limit starts every item immediately, with no throttling.
				foreach (T workItem in workItems)
				{
					if (cancellationToken.IsCancellationRequested)
						break;

					tasks.Add(work(workItem, cancellationToken));
				}
			}

			// Completes when every started item has finished, and faults if any of them faulted.
			await Task.WhenAll(tasks).ConfigureAwait(false);
		}
	}
}
