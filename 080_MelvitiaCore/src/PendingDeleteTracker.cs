using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using System.Collections.Concurrent;
using System.Linq;

namespace Melvitia.Core
{
	/// <summary>
	/// Marks files deleted by users as pending for deletion to reduce the number of false positive results reached by the Synchronizer.
	/// </summary>
	internal sealed class PendingDeleteTracker : IPendingDeleteTracker
	{
		private readonly ILogger _logger;

		// We need to keep track of if a DeleteInProgress flag is set because both the Synchronizer/Sync Engine and RFS Contract rely on the sync item deletion.
		// This issue is best described below
		//
		// Scenario:
		//      When a file system user makes a destructive change while the Synchronizer is not running, the Synchronizer may mistakenly decide to attempt to revert changes.
		//
		// Steps to reproduce from testing:
		//  - Open Fusion Client so that the Synchronizer runs and all folders are expanded
		//  - Pause sync
		//  - Delete files locally (e.g. via deleting a folder with files in it locally) while paused
		//  - Resume sync
		//  - Even though the files were locally deleted, the Synchronizer decides to attempt to revert the change (i.e. re-download? and the item caused problems when the DcQueue tried to delete the SyncObject since
		//    the child DcQueue already deleted it from the SyncObject Collection).
		//
		// Now we keep track of paths that are pending delete so the Synchronizer is less Confused.
		private readonly ConcurrentDictionary<IFileSystemPath, ISyncObject> _trackedPaths = new ConcurrentDictionary<IFileSystemPath, ISyncObject>();

		public PendingDeleteTracker(ILogger logger)
		{
			Check.IsNotNull(logger, nameof(logger));
			// Context logger tags every entry from this tracker with its name.
			_logger = logger.CreateContextLogger(new[] { "PendingDeleteTracker" });
		}

		public void TrackPendingDelete(IFileSystemPath path, ISyncObject syncObject)
		{
			_logger.Log(LogType.Trace, "TrackPendingDelete: {Path}", new object[] { path });
			// The same path tracked again replaces the stored sync object; only the latest is
			// kept.
			_trackedPaths.AddOrUpdate(path, syncObject, (_, _) => syncObject);
		}

		public void UntrackPendingDeleteById(SyncObjectId uniqueId)
		{
			// Enumerates the live dictionary while removing from it; ConcurrentDictionary allows
			// this, and every entry matching the id is removed, not just the first.
			var deleteId = _trackedPaths.Where(p => p.Value.Id == uniqueId && p.Key != null);
			foreach (var deleteIdObject in deleteId)
			{
				_trackedPaths.TryRemove(deleteIdObject.Key, out _);
			}
		}

		public void UntrackPendingDelete(IFileSystemPath path)
		{
			// Removing an untracked path is a no-op.
			_trackedPaths.TryRemove(path, out _);
		}

		/// <summary>
		/// Returns null when the path is not tracked.
		/// </summary>
		public ISyncObject? TryGetPendingDelete(IFileSystemPath path)
		{
			_trackedPaths.TryGetValue(path, out var value);
			return value;
		}
	}
}
