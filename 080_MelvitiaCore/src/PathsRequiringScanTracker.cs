using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
	/// <summary>
	/// This class tracks paths that need scanning based on workspace activity
	/// </summary>
	internal sealed class PathsRequiringScanTracker : IPathsRequiringScanTracker, IDisposable
	{
		private readonly IWorkspaceActivityHintDispatcher _hintDispatcher;
		private readonly IWorkspaceActivityIgnoreCache _ignoreCache;
		private readonly ConcurrentDictionary<FileSystemPath, PathScanUrgency> _paths;
		private readonly WorkspaceActivityEventType[] HintTypesThatTriggerScan;
		private readonly IScanningPathIgnoreFilter _scanningPathIgnoreFilter;
		private readonly IFileSystem _fileSystem;

		public event EventHandler<IPathRequiringScanEventArgs> PathRequiringScan;
		public event EventHandler AllScansCompleted;

		/// <summary>
		/// Includes DcActivity paths, unlike ChangedPathsFromUserActivity, which only feeds
		/// ScanNeeded-urgent paths.
		/// </summary>
		public IEnumerable<FileSystemPath> AllChangedPaths => _paths.Keys;
		public IEnumerable<FileSystemPath> ChangedPathsFromUserActivity =>
			_paths.Where(kvp => kvp.Value == PathScanUrgency.UserActivity).Select(kvp => kvp.Key);

		public bool ScanNeeded => _paths.Any(p => p.Value == PathScanUrgency.UserActivity);

		/// <summary>
		/// Listens to the workspace's activity hints; the hints that tell of a local change to an
		/// item's content or place trigger a scan.
		/// </summary>
		public PathsRequiringScanTracker(IWorkspaceActivityHintDispatcher hintDispatcher, IWorkspaceActivityIgnoreCache ignoreCache,
			IScanningPathIgnoreFilter scanningPathIgnoreFilter, IFileSystem fileSystem)
		{
			Check.IsNotNull(hintDispatcher, nameof(hintDispatcher));
			Check.IsNotNull(ignoreCache, nameof(ignoreCache));
			Check.IsNotNull(scanningPathIgnoreFilter, nameof(scanningPathIgnoreFilter));
			Check.IsNotNull(fileSystem, nameof(fileSystem));

			_hintDispatcher = hintDispatcher;
			_ignoreCache = ignoreCache;
			_scanningPathIgnoreFilter = scanningPathIgnoreFilter;
			_fileSystem = fileSystem;
			_paths = new ConcurrentDictionary<FileSystemPath, PathScanUrgency>();
			HintTypesThatTriggerScan = new[]
			{
				WorkspaceActivityEventType.Created, WorkspaceActivityEventType.Modified, WorkspaceActivityEventType.DataModified,
				WorkspaceActivityEventType.Deleted, WorkspaceActivityEventType.MovedIntoScope, WorkspaceActivityEventType.MovedOutOfScope,
			};
			_hintDispatcher.WorkspaceActivity += HintDispatcher_WorkspaceActivity;
		}

		public void Dispose()
		{
			_hintDispatcher.WorkspaceActivity -= HintDispatcher_WorkspaceActivity;
		}

		private void HintDispatcher_WorkspaceActivity(object sender, WorkspaceActivityEventArgs e)
		{
			if (!HintTypesThatTriggerScan.Contains(e.Hint.EventType))
			{
				return;
			}

			var path = e.Hint.Path;
			if (_ignoreCache.CanSkipEvent(e))
			{
				if (!_paths.ContainsKey(path))
				{
					// Background activity records the path only if it is absent, so it never
					// downgrades a pending UserActivity entry and raises no event.
					_paths[path] = PathScanUrgency.DcActivity;
				}
				return;
			}

			// If the path is an existing file, check if the path should be ignored (e.g. a shortcut file or temp file)
			// but if it doesn't exist, then we can't invoke _ignoreFilter.ShouldIgnore().
			if (_fileSystem.FileExists(path) && _scanningPathIgnoreFilter.ShouldIgnoreFilteredFile(new FilePath(path)))
			{
				return;
			}

			// Overwrites any DcActivity entry, promoting the path so ScanNeeded becomes true.
			_paths[path] = PathScanUrgency.UserActivity;
			PathRequiringScan?.Invoke(this, new PathRequiringScanEventArgs(e.Hint.Path));
		}

		public void ClearPaths(IEnumerable<FileSystemPath> pathsToRemove)
		{
			// As long as we raise our event asynchronously, it's not possible that a user event
			// could occur during the middle of a scan and its path get cleared. Because we sync-scan
			// within the time PathRequiringScan event is handled. Thus, checking ScanNeeded and
			// raising an All Scans Complete event is thread safe and will not be erroneously raised
			// immediately after a user event occurs.

			foreach (var pathToRemove in pathsToRemove)
			{
				_paths.TryRemove(pathToRemove, out _);
			}

			// Raised even when none of the given paths were tracked, as long as no UserActivity
			// entry remains, including for an empty input.
			if (!ScanNeeded)
			{
				// No more user-induced changes, so all scans complete.
				AllScansCompleted?.Invoke(this, EventArgs.Empty);
			}
		}

		private enum PathScanUrgency
		{
			UserActivity, // Urgent, something's waiting for a quick response
			DcActivity,   // May need to process, but won't slowdown the app if we don't
		}
	}
}
