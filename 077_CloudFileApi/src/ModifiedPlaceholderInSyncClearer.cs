/*
 * Clears the InSync flag on cloud placeholder files whose timestamps no longer match tracked
 * state, handling each path on a serial task queue started in the constructor. Enqueue feeds paths
 * in, and ProcessAsync opens the placeholder, checks ShouldClearInSync, clears the flag and logs
 * expected failures. Shutdown sets a flag once, which makes Enqueue drop later paths, and stops
 * the queue; Dispose just calls Shutdown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using CloudFileApi.Utilities;
using Melvitia.VirtualFileSystem.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace CloudFileApi
{
	internal sealed class ModifiedPlaceholderInSyncClearer : IModifiedPlaceholderInSyncClearer
	{
		private readonly ISerialTaskQueue<FileSystemPath> _queue;
		private readonly IPlaceholderFactory _placeholderFactory;
		private readonly ITrackedTimestampComparer _trackedTimestampComparer;
		private readonly IFileSystem _fileSystem;
		private readonly ILogger _logger;

		/// <summary>
		/// Holds 0 while running and 1 after Shutdown; it is read with Volatile and set with
		/// Interlocked because enqueuing and shutdown may happen on different threads.
		/// </summary>
		private int _shutdown;

		public ModifiedPlaceholderInSyncClearer(
			ISerialTaskQueueFactory serialTaskQueueFactory,
			IPlaceholderFactory placeholderFactory,
			ITrackedTimestampComparer trackedTimestampComparer,
			IFileSystem fileSystem,
			ILogger logger)
		{
			_placeholderFactory = placeholderFactory;
			_trackedTimestampComparer = trackedTimestampComparer;
			_fileSystem = fileSystem;
			_logger = logger.CreateContextLogger([nameof(ModifiedPlaceholderInSyncClearer)]);
			_queue = serialTaskQueueFactory.CreateSerialTaskQueue<FileSystemPath>(
				ProcessAsync,
				() => new NoOpDisposable());
			_queue.Start();
		}

		public void Enqueue(FileSystemPath path)
		{
			if (Volatile.Read(ref _shutdown) != 0)
			{
				return;
			}

			_queue.Enqueue(path);
		}

		/// <summary>
		/// The work is synchronous, and the completed task only fits the queue's delegate;
		/// exceptions that ExceptionUtils counts as programming errors are not caught and reach the
		/// queue.
		/// </summary>
		private Task ProcessAsync(FileSystemPath path)
		{
			try
			{
				using var placeholder = _placeholderFactory.OpenPlaceholder(path.ToString());
				if (ShouldClearInSync(placeholder, path))
				{
					placeholder.SetInSync(false);
				}
			}
			catch (CloudFileApiException ex) when (ex.Type == CloudFileApiExceptionType.Unknown ||
			                                       ex.Type == CloudFileApiExceptionType.DirectoryNotFound)
			{
				// Unknown and DirectoryNotFound are taken to mean the file has gone away, so only
				// a debug entry is written.
				_logger.Log(LogType.Debug, null, null, ex, "Could not clear InSync for {Path} - file no longer exists", path);
			}
			catch (Exception ex) when (!ExceptionUtils.IsKnownProgrammingException(ex))
			{
				_logger.Log(LogType.Error, null, null, ex, "Failed to clear InSync for modified placeholder at {Path}", path);
			}

			return Task.CompletedTask;
		}

		private bool ShouldClearInSync(
			IPlaceholder placeholder,
			FileSystemPath path)
		{
			var placeholderAttributes = placeholder.GetPlaceholderAttributes();
			// Only a placeholder that is currently InSync, is a file and is not Offline qualifies;
			// anything else is left untouched without a timestamp check.
			if (!placeholderAttributes.HasFlag(PlaceholderAttributes.IsPlaceholder)
			    || !placeholderAttributes.HasFlag(PlaceholderAttributes.InSync)
			    || placeholderAttributes.HasFlag(PlaceholderAttributes.IsDirectory)
			    || placeholderAttributes.HasFlag(PlaceholderAttributes.Offline))
			{
				return false;
			}

			var matchResult = _trackedTimestampComparer.CompareToTrackedState(placeholder, path, _fileSystem);
			// Only an outright timestamp mismatch clears the flag; any other comparer result keeps
			// InSync.
			if (matchResult != TrackedTimestampMatchResult.TimestampMismatch)
				return false;

			_logger.Log(LogType.Info, null, null, null, "Clearing InSync on modified placeholder at {Path}", path);
			return true;
		}

		public void Shutdown()
		{
			// Exchange lets only the first call stop the queue; later calls, including Dispose
			// after Shutdown, return at once.
			if (Interlocked.Exchange(ref _shutdown, 1) != 0)
			{
				return;
			}

			_queue.Stop(true, true);
		}

		public void Dispose() => Shutdown();

		/// <summary>
		/// Supplied as the queue's second factory argument; its Dispose does nothing.
		/// </summary>
		private sealed class NoOpDisposable : IDisposable
		{
			public void Dispose() { }
		}
	}
}
