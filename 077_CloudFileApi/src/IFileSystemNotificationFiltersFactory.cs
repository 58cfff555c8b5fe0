/*
 * Builds a filter set bound to a given sequence of queued notifications.
 */
using System.Collections.Generic;

namespace CloudFileApi
{
	internal interface IFileSystemNotificationFiltersFactory
	{
		IFileSystemNotificationFilters CreateFileSystemNotificationFilters(IEnumerable<IFileSystemNotification> queuedNotifications);
	}
}
