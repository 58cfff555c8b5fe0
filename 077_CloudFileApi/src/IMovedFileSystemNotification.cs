namespace CloudFileApi
{
	public interface IMovedFileSystemNotification : IFileSystemNotification
	{
		string OldPath { get; }
		string OldName { get; }
		long OldFileId { get; }
		IFileSystemNotification.NotificationSource Source { get; }
	}
}
