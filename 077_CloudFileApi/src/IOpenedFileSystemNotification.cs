namespace CloudFileApi
{
	public interface IOpenedFileSystemNotification : IFileSystemNotification
	{
	}
}
