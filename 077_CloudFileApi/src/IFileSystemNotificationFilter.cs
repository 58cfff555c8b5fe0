/*
 * A single filter: given the current notification, it asynchronously returns the notifications
 * that should be filtered.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CloudFileApi
{
	internal interface IFileSystemNotificationFilter
	{
		Task<IEnumerable<IFileSystemNotification>> GetNotificationsThatShouldBeFilteredAsync(IFileSystemNotification currentNotification);
	}
}
