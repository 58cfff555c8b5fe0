/*
 * Processes queued items one at a time on a single async loop, handing each item to a callback.
 * Enqueue adds an item and signals an auto-reset event. The loop then wakes, empties the queue
 * inside a scope object created for that pass, and waits again. Start must run once before Stop
 * does anything. Drain makes one last pass and then exits, while Stop exits at the next check of
 * the run level.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Exceptions;
using Nito.AsyncEx;

namespace CloudFileApi.Utilities;

internal sealed class SerialTaskQueue<T> : ISerialTaskQueue<T>
{
	private const string _logQueueSizeAndRunLevel = "QueueSize: {QueueSize}; RunLevel: {RunLevel}";

	/// <summary>
	/// This is set once by Start and never cleared, so a stopped queue cannot be started again.
	/// </summary>
	private Task RunAsyncTask { get; set; }

	/// <summary>
	/// Several Enqueue calls made before the loop waits collapse into one wake-up. That is enough
	/// because each pass empties the whole queue.
	/// </summary>
	private AsyncAutoResetEvent Event { get; }

	private ConcurrentQueue<T> TaskQueue { get; }

	private RunLevel QueueRunLevel { get; set; }

	private ILogger Logger { get; }

	private Func<T, Task> ProcessQueuedTask { get; }

	private Func<IDisposable> CreateObjectWhileRunning { get; }
	private readonly string _logPrefix = $"{"SerialTaskQueue"}<{typeof(T)}>";

	public SerialTaskQueue(ILogger logger, Func<T, Task> processQueuedTask, Func<IDisposable> createObjectWhileRunning)
	{
		TaskQueue = new ConcurrentQueue<T>();
		Event = new AsyncAutoResetEvent(false);
		Logger = logger.CreateContextLogger(new[] { "SerialTaskQueue" });
		ProcessQueuedTask = processQueuedTask;
		CreateObjectWhileRunning = createObjectWhileRunning;
	}

	public void Enqueue(T task)
	{
		TaskQueue.Enqueue(task);
		Event.Set();
	}

	private void VerboseLogQueueSizeAndRunLevel(string activityName)
	{
		var message =
			$"{_logPrefix}.{activityName}: {_logQueueSizeAndRunLevel}";
		Logger.LogVerbose(message, TaskQueue.Count, QueueRunLevel);
	}

	private async Task RunAsync()
	{
		while (QueueRunLevel != RunLevel.Stop)
		{
			// A new scope object is created and disposed on every pass, even when the queue is
			// empty.
			using (CreateObjectWhileRunning()) {
				while (TaskQueue.TryDequeue(out var task)) {
					VerboseLogQueueSizeAndRunLevel(nameof(RunAsync) + " (Dequeue)");

					try {
						await ProcessQueuedTask(task).ConfigureAwait(false);
					}
					catch (Exception exception) when (!exception.IsKnownProgrammingException()) {
						var message = "Failed to execute a queued task";
						Logger.Log(LogType.Warning, null, null, exception, message, Array.Empty<object>());
					}
				}

				// This break leaves both loops, so Drain exits right after the pass that emptied
				// the queue.
				if (QueueRunLevel == RunLevel.Drain)
					break;
			}

			// A pass in progress still takes every queued item before Stop is noticed. Stop sets
			// the event so this wait returns and the outer check can end the loop.
			await Event.WaitAsync().ConfigureAwait(false);
		}
	}

	public void Stop(bool drain, bool wait)
	{
		// We should not try to stop a queue that is not running
		if (RunAsyncTask == null)
			return;

		// Make sure all tasks are executed for a drain shutdown
		if (drain)
		{
			QueueRunLevel = RunLevel.Drain;
		}
		else
		{
			QueueRunLevel = RunLevel.Stop;
		}

		Event.Set();

		if (wait)
		{
			// Blocks the caller until the loop ends, and rethrows if the loop faulted.
			RunAsyncTask.GetAwaiter().GetResult();
		}
	}

	public void Start()
	{
		if (RunAsyncTask != null)
			throw new InvalidOperationException("Task queue is running.");

		QueueRunLevel = RunLevel.Run;
		// RunAsync runs on the calling thread until its first await that does not complete at
		// once.
		RunAsyncTask = RunAsync();
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		// Enumerates a snapshot of the items still pending.
		return TaskQueue.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return TaskQueue.GetEnumerator();
	}

	private enum RunLevel
	{
		Run = 0,
		Stop = 1,
		Drain = 2
	}
}

/// <summary>
/// Every queue built by this factory gets its own context logger made from the one shared logger.
/// </summary>
internal sealed class SerialTaskQueueFactory : ISerialTaskQueueFactory
{
	private readonly ILogger _logger;

	public SerialTaskQueueFactory(ILogger logger)
	{
		_logger = logger ?? throw new ArgumentNullException(nameof(logger));
	}

	public ISerialTaskQueue<T> CreateSerialTaskQueue<T>(Func<T, Task> processQueuedTask,
		Func<IDisposable> createObjectWhileRunning)
	{
		return new SerialTaskQueue<T>(_logger, processQueuedTask, createObjectWhileRunning);
	}
}
