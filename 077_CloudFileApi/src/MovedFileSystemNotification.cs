/*
 * Record for a move or rename event that carries the old and new path, name and file id plus its
 * source; ToString prints old -> new with each file id.
 */
using System.Runtime.CompilerServices;
using Melvitia.Common.Contracts.Currency;

namespace CloudFileApi
{
	internal sealed record MovedFileSystemNotification(ulong CreationTickCount, string Path, string Name, long FileId, string OldPath, string OldName, long OldFileId, IFileSystemNotification.NotificationSource Source, ProcessInfo ProcessInfo) : FileSystemNotification(CreationTickCount, Path, Name, FileId, ProcessInfo), IMovedFileSystemNotification
	{
		public override string ToString() => $"{GetType().Name} (Monitor = {Source}) => {OldPath} (FileId = {OldFileId}) -> {Path} (FileId = {FileId}) ";
	}
}
