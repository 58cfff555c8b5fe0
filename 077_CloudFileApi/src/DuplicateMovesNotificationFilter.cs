using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;

namespace CloudFileApi {
	/// <summary>
	/// FilterMatchingNotifications for duplicate move notifications (one from Melvitia and one from the File System Monitor or duplicate Melvitia moves).
	/// If we don't our move callback gets called twice and undesirable behavior occurs.
	/// </summary>
	internal sealed class DuplicateMovesNotificationFilter : IFileSystemNotificationFilter {

		/// <summary>
		/// Supplies the queued notifications and the matching pass; this class only decides which
		/// queued items count as duplicates of a Placeholder move.
		/// </summary>
		private readonly IFileSystemNotificationFilterUtilities _utilities;
		private readonly IVirtualSyncRoots _virtualSyncRoots;

		public DuplicateMovesNotificationFilter(IFileSystemNotificationFilterUtilities utilities, IVirtualSyncRoots virtualSyncRoots) {
			_utilities = utilities ?? throw new ArgumentNullException(nameof(utilities));
			_virtualSyncRoots = virtualSyncRoots ?? throw new ArgumentNullException(nameof(virtualSyncRoots));
		}

		/// <inheritdoc />
		public Task<IEnumerable<IFileSystemNotification>> GetNotificationsThatShouldBeFilteredAsync(IFileSystemNotification currentNotification) {
			// All Moves from Melvitia have Placeholder as the source
			bool NotificationQualifies(IFileSystemNotification notification) => notification is IMovedFileSystemNotification notify &&
				notify.Source == IFileSystemNotification.NotificationSource.Placeholder;

			return _utilities.FilterMatchingNotificationsAsync(
				currentNotification,
				NotificationQualifies,
				QueueGetMatchingMoveOrDeleteCreatePairByMonitor);
		}

		// if given a move from the placeholder and there is a move queued from the file system monitor with the same fileId (could be a rename),
		// then filter out the queued monitor move since this is a duplicate
		// otherwise possibly return a pair of delete-create notifications
		private IEnumerable<IFileSystemNotification> QueueGetMatchingMoveOrDeleteCreatePairByMonitor(IFileSystemNotification notification) {
			// A monitor move with the same file id wins over a delete-create pair, so at most one
			// kind of duplicate is filtered per call.
			IFileSystemNotification moveNotification = QueueGetMatchingMoveByMonitor(notification);

			if(moveNotification == null) {
				return QueueGetMatchingMoveDeleteCreatePairByMonitor(notification);
			}

			return new[] { moveNotification }.ToEnumerable();
		}

		// if given a move from the placeholder and there is a move queued from the file system monitor with the same fileId (could be a rename),
		// then filter out the queued monitor move since this is a duplicate
		private IFileSystemNotification QueueGetMatchingMoveByMonitor(IFileSystemNotification notification) {

			return _utilities.QueuedNotifications
				.OfType<IMovedFileSystemNotification>()
				.FirstOrDefault(x => x.HasMatchingFileId(notification) && x.Source == IFileSystemNotification.NotificationSource.FileSystemMonitor);
		}

		// if given a move from the placeholder and there is a pair of delete-create queued
		// with the same fileId in order (could be a rename), then filter out the queued pair of delete-create
		// since this is a duplicate
		private IEnumerable<IFileSystemNotification> QueueGetMatchingMoveDeleteCreatePairByMonitor(IFileSystemNotification notification) {
			// Index is kept so the delete and create can be checked for order; the query is lazy
			// and re-run for each FirstOrDefault below.
			var enumerator = _utilities.QueuedNotifications.Select((e, index) => new { notification = e, index });

			// Takes the first queued delete and the first queued create with a matching file id;
			// later matches are ignored.
			var queuedDeleteNotification = enumerator
				.FirstOrDefault(x => x.notification is IDeletedFileSystemNotification notify && notify.HasMatchingFileId(notification));

			var queuedCreateNotification = enumerator
				.FirstOrDefault(x => x.notification is ICreatedFileSystemNotification notify && notify.HasMatchingFileId(notification));

			// A pair only counts when the delete comes before the create; a create followed by a
			// delete is a different change and is left in the queue.
			if(queuedDeleteNotification == null ||
				queuedCreateNotification == null ||
				queuedDeleteNotification.index > queuedCreateNotification.index) {
				return Enumerable.Empty<IFileSystemNotification>();
			}

			var deleteNotification = queuedDeleteNotification.notification;

			// detections through monitor are flaky, so we only keep the pair if the file is in a virtual sync root
			if(notification.HasMatchingFileId(deleteNotification) && !_virtualSyncRoots.IsInVirtualSyncRoot(notification.Path.ToFileSystemPath())) {
				return Enumerable.Empty<IFileSystemNotification>();
			}

			var createNotification = queuedCreateNotification.notification;

			// Both halves are returned together so the pair is filtered as one unit, never just
			// the delete or just the create.
			return new[] { deleteNotification, createNotification }.ToEnumerable();
		}
	}
}
