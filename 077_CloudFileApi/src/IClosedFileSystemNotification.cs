namespace CloudFileApi
{
	public interface IClosedFileSystemNotification : IFileSystemNotification
	{
	}
}
