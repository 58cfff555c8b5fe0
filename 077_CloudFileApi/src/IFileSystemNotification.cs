/*
 * Common shape of file system notifications: a tick-count timestamp, path, name, file id and
 * originating process, plus the source enum.
 */
using Melvitia.Common.Contracts.Currency;

namespace CloudFileApi
{
	public interface IFileSystemNotification
	{
		ulong CreationTickCount { get; }
		string Path { get; }
		string Name { get; }
		long FileId { get; }
		ProcessInfo ProcessInfo { get; }

		enum NotificationSource
		{
			Placeholder,
			FileSystemMonitor,
			InAppCode
		}
	}
}
