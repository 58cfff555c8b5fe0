/*
 * A file system notification that also records which source reported the deletion.
 */
namespace CloudFileApi
{
	public interface IDeletedFileSystemNotification : IFileSystemNotification
	{
		IFileSystemNotification.NotificationSource Source { get; }
	}
}
