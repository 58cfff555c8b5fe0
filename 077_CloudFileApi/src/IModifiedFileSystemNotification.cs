using System;

namespace CloudFileApi
{
	public interface IModifiedFileSystemNotification : IFileSystemNotification
	{
		bool ContentChanged { get; }
		DateTimeOffset? LastModified { get; }
	}
}
