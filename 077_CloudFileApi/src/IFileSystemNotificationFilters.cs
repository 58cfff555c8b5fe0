/*
 * Aggregate check that answers asynchronously whether one notification should be filtered out.
 */
using System.Threading.Tasks;

namespace CloudFileApi
{
	internal interface IFileSystemNotificationFilters
	{
		Task<bool> ShouldFilterAsync(IFileSystemNotification notification);
	}
}
