/*
 * Builds the typed notifications for create, modify, move, delete, open and close events, each
 * from a path, name and file id plus event-specific data.
 */
using Melvitia.Common.Contracts.Currency;
using System;

namespace CloudFileApi
{
	public interface IFileSystemNotificationFactory
	{
		ICreatedFileSystemNotification CreateCreatedFileSystemNotification(string path, string name, long fileId, ProcessInfo processInfo = null);

		IModifiedFileSystemNotification CreateModifiedFileSystemNotification(string path, string name, long fileId, bool contentChanged, DateTimeOffset? lastModified, ProcessInfo processInfo = null);

		/// <summary>
		/// Move notifications carry both the new and the old path, name and file id, plus the
		/// source that reported the move.
		/// </summary>
		IMovedFileSystemNotification CreateMovedFileSystemNotification(string path, string name, long fileId, string oldPath, string oldName, long oldFileId, IFileSystemNotification.NotificationSource source, ProcessInfo processInfo = null);

		IDeletedFileSystemNotification CreateDeletedFileSystemNotification(string path, string name, long fileId, IFileSystemNotification.NotificationSource source, ProcessInfo processInfo = null);

		/// <summary>
		/// Unlike the create, modify, move and delete methods, open and close require a ProcessInfo
		/// argument that has no default.
		/// </summary>
		IOpenedFileSystemNotification CreateOpenedFileSystemNotification(string path, string name, long fileId, ProcessInfo processInfo);

		IClosedFileSystemNotification CreateClosedFileSystemNotification(string path, string name, long fileId, ProcessInfo processInfo);
	}
}
