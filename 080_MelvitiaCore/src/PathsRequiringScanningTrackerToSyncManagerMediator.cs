using System;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core
{
	/// <summary>
	/// This class listens for workspace activity events that would require scanning for user changes
	/// and tells the filesystem to check for changes if any are detected.
	/// </summary>
	internal sealed class PathsRequiringScanningTrackerToSyncManagerMediator : IDisposable
	{
		private bool _isDisposed = false;
		private readonly bool _useScanning;
		private readonly ISyncManagerTriggers _syncManagerTriggers;
		private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;

		public PathsRequiringScanningTrackerToSyncManagerMediator(
			ISyncManagerTriggers syncManagerTriggers,
			IPathsRequiringScanTracker pathsRequiringScanTracker,
			IPathsRequiringScanningTrackerToSyncManagerMediatorSettings syncCoordinatorSettings)
		{
			Check.IsNotNull(syncManagerTriggers, nameof(syncManagerTriggers));
			Check.IsNotNull(pathsRequiringScanTracker, nameof(pathsRequiringScanTracker));
			Check.IsNotNull(syncCoordinatorSettings, nameof(syncCoordinatorSettings));

			_syncManagerTriggers = syncManagerTriggers;
			_pathsRequiringScanTracker = pathsRequiringScanTracker;

			// Subscribing here ties the tracker's lifetime to this object; Dispose must run to
			// detach it, or the tracker keeps this mediator alive and keeps raising into it.
			_pathsRequiringScanTracker.PathRequiringScan += NewPathRequiringScan;

			// Read once at construction; a later flag change does not affect this instance.
			_useScanning = syncCoordinatorSettings.UseScanning;
		}

		public void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			// Set before unsubscribing so a second Dispose never touches the tracker again.
			_isDisposed = true;

			_pathsRequiringScanTracker.PathRequiringScan -= NewPathRequiringScan;
		}

		private void NewPathRequiringScan(object sender, IPathRequiringScanEventArgs e)
		{
			// Throws rather than ignoring, so a tracker that raises paths while scanning is
			// disabled surfaces instead of silently forcing scans.
			if (!_useScanning)
			{
				throw new InvalidOperationException("WorkspaceActivityHandler called when scanning not enabled");
			}

			// On a path requiring scan, if we're using scanning, kick off a sync manager refresh.

			_syncManagerTriggers.TriggerRefreshJobs(fromLocalActivity: true);
		}
	}
}
