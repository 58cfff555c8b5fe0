/*
 * Keeps permission bookkeeping in step with folder moves and deletes once remote changes reach
 * disk. The constructor subscribes to the change event and Dispose unsubscribes; the async void
 * event handler only forwards to HandleAsync with no cancellation. HandleAsync sorts a batch into
 * moved and deleted folder ids and marks the moved folders on the tracker first. It then asks the
 * permissions manager to delete the records of the deleted folders, and a storage failure there is
 * logged instead of thrown.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Core.Notifications;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core.Permissions
{
	/// <summary>
	/// Subscribes to <see cref="RemoteChangesAppliedToDisk"/> notifications. Moved folders are
	/// marked for permission re-evaluation and the permission records of deleted folders are pruned.
	/// </summary>
	internal sealed class RemoteSyncPermissionsHandler : IDisposable
	{
		private readonly IPermissionsChangedTracker _tracker;
		private readonly IPermissionsManager _permissionsManager;
		private readonly IViewDownloadSettings _viewDownloadSettings;
		private readonly IAllRemoteToLocalWorkspaceChanges _allRemoteToLocalWorkspaceChanges;
		private readonly ILogger _logger;

		public RemoteSyncPermissionsHandler(
			IPermissionsChangedTracker tracker,
			IPermissionsManager permissionsManager,
			IViewDownloadSettings viewDownloadSettings,
			IAllRemoteToLocalWorkspaceChanges allRemoteToLocalWorkspaceChanges,
			ILogger logger)
		{
			Check.IsNotNull(tracker, nameof(tracker));
			Check.IsNotNull(permissionsManager, nameof(permissionsManager));
			Check.IsNotNull(viewDownloadSettings, nameof(viewDownloadSettings));
			Check.IsNotNull(allRemoteToLocalWorkspaceChanges, nameof(allRemoteToLocalWorkspaceChanges));
			Check.IsNotNull(logger, nameof(logger));

			_tracker = tracker;
			_permissionsManager = permissionsManager;
			_viewDownloadSettings = viewDownloadSettings;
			_allRemoteToLocalWorkspaceChanges = allRemoteToLocalWorkspaceChanges;
			_logger = logger.CreateContextLogger("Permissions");
			// Subscribing here means each instance must be disposed to detach the handler from the
			// shared change source.
			_allRemoteToLocalWorkspaceChanges.RemoteChangesAppliedToDisk += OnRemoteChangesAppliedToDisk;
		}

		public void Dispose()
		{
			_allRemoteToLocalWorkspaceChanges.RemoteChangesAppliedToDisk -= OnRemoteChangesAppliedToDisk;
		}

		private async void OnRemoteChangesAppliedToDisk(RemoteChangesAppliedToDisk notification)
		{
			await HandleAsync(notification, CancellationToken.None).ConfigureAwait(false);
		}

		internal async Task HandleAsync(RemoteChangesAppliedToDisk notification, CancellationToken cancellationToken)
		{
			// With view download disabled the whole batch is ignored, deletes included.
			if (!_viewDownloadSettings.ViewDownloadEnabled)
			{
				// View Download off → no per-folder permission records were persisted.
				return;
			}

			// Hash sets drop duplicate ids within one batch; a folder that is both moved and
			// deleted in the same batch lands in both sets.
			var materializedFolderUrns = new HashSet<string>(StringComparer.Ordinal);
			var deletedFolderUrns = new HashSet<string>(StringComparer.Ordinal);

			foreach (DiffRecord record in notification.Changes)
			{
				if (record is DiffRecord.Move moved)
				{
					// Only moved folders are tracked; moved files fall through to the continue.
					if (moved.Object.SyncObject is SyncFolder movedFolder)
					{
						materializedFolderUrns.Add(movedFolder.Id.Value);
					}
					continue;
				}

				// Any record that is neither a move nor a delete is ignored.
				if (record is not DiffRecord.Delete deleted)
				{
					continue;
				}

				if (deleted.Object.SyncObject is SyncFolder deletedFolder)
				{
					deletedFolderUrns.Add(deletedFolder.Id.Value);
				}
			}

			if (materializedFolderUrns.Count > 0)
			{
				// The tracker is updated before the delete call, so a later delete failure neither
				// undoes nor skips these marks.
				_tracker.MarkFoldersChanged(notification.SubscriptionFolderId, materializedFolderUrns);
				_logger.Log(LogType.Trace,
					"Marked {count} moved folder(s) for permission re-evaluation in {driveType} subscription {subscriptionFolderId}",
					materializedFolderUrns.Count, notification.DriveType, notification.SubscriptionFolderId.UniqueId);
			}

			if (deletedFolderUrns.Count > 0)
			{
				await TryDeleteFolderPermissionsAsync(notification, deletedFolderUrns, cancellationToken).ConfigureAwait(false);
			}
		}

		private async Task TryDeleteFolderPermissionsAsync(
			RemoteChangesAppliedToDisk notification,
			IReadOnlyCollection<string> deletedFolderUrns,
			CancellationToken cancellationToken)
		{
			try
			{
				// Only StorageException is absorbed here; any other exception, cancellation
				// included, propagates to the caller of HandleAsync.
				await _permissionsManager.DeleteFolderPermissionsAsync(
					notification.DriveType,
					notification.SubscriptionFolderId,
					notification.StoreKey,
					deletedFolderUrns,
					cancellationToken).ConfigureAwait(false);
			}
			catch (StorageException ex)
			{
				// Best-effort cleanup: orphan rows for already-deleted folders are left for a later cycle.
				_logger.Log(LogType.Warning, ex,
					"Failed to prune permission records for {count} deleted folder(s) in {driveType} subscription {subscriptionFolderId}; will be cleaned up by the next ProcessPermissionsAsync cycle.",
					deletedFolderUrns.Count, notification.DriveType, notification.SubscriptionFolderId.UniqueId);
			}
		}
	}
}
