/*
 * Helpers for notification filters: they expose the queued notifications and asynchronously filter
 * the notifications that match a given one, taking a qualifying predicate and a match finder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CloudFileApi
{
	internal interface IFileSystemNotificationFilterUtilities
	{

		IEnumerable<IFileSystemNotification> QueuedNotifications { get; }
		/// <summary>
		/// Here the match finder returns a single notification.
		/// </summary>
		Task<IEnumerable<IFileSystemNotification>> FilterMatchingNotificationsAsync(IFileSystemNotification notification,
			Predicate<IFileSystemNotification> notificationQualifiesPredicate,
			Func<IFileSystemNotification, IFileSystemNotification> findMatchFunc);

		/// <summary>
		/// In this overload the match finder returns a sequence, for cases where several
		/// notifications match.
		/// </summary>
		Task<IEnumerable<IFileSystemNotification>> FilterMatchingNotificationsAsync(IFileSystemNotification notification,
			Predicate<IFileSystemNotification> notificationQualifiesPredicate,
			Func<IFileSystemNotification, IEnumerable<IFileSystemNotification>> findMatchFunc);
	}
}
