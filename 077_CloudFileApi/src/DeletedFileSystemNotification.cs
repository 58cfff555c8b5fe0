/*
 * Record for a deleted-file notification that also carries a Source, which is kept here and not
 * passed to FileSystemNotification.
 */
namespace CloudFileApi
{
    using Autodesk.Common.Logging;

    using Melvitia.Common.Contracts.Currency;

    internal sealed record DeletedFileSystemNotification(
        ulong CreationTickCount,
        string Path,
        string Name,
        long FileId,
        IFileSystemNotification.NotificationSource Source,
        ProcessInfo ProcessInfo)
        : FileSystemNotification(CreationTickCount, Path, Name, FileId, ProcessInfo),
          IDeletedFileSystemNotification;
}
