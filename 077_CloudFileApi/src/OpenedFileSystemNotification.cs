/*
 * Record for a file-open event; it adds nothing beyond the base notification fields and the
 * interface.
 */
using System.Runtime.CompilerServices;
using Melvitia.Common.Contracts.Currency;

namespace CloudFileApi
{
	internal sealed record OpenedFileSystemNotification(ulong CreationTickCount, string Path, string Name, long FileId, ProcessInfo ProcessInfo) : FileSystemNotification(CreationTickCount, Path, Name, FileId, ProcessInfo), IOpenedFileSystemNotification;
}
