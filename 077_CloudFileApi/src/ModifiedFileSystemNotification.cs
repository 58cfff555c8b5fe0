/*
 * Record for a file-system modification event, adding whether content changed and the
 * last-modified time; ToString shows ContentChanged, path and file id for logs.
 */
using System;
using System.Runtime.CompilerServices;
using Melvitia.Common.Contracts.Currency;

namespace CloudFileApi
{
	internal sealed record ModifiedFileSystemNotification(ulong CreationTickCount, string Path, string Name, long FileId, bool ContentChanged, DateTimeOffset? LastModified, ProcessInfo ProcessInfo) : FileSystemNotification(CreationTickCount, Path, Name, FileId, ProcessInfo), IModifiedFileSystemNotification
	{
		public override string ToString() => $"{GetType().Name} (ContentChanged = {ContentChanged}) => {Path} (FileId = {FileId})";
	}
}
