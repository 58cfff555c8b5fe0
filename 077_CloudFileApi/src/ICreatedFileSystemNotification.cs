namespace CloudFileApi
{
	public interface ICreatedFileSystemNotification : IFileSystemNotification
	{
	}
}
