/*
 * Positional record for a created-file notification that passes all five values to
 * FileSystemNotification and adds no members of its own.
 */
namespace CloudFileApi
{
    using Autodesk.Common.Logging;

    using Melvitia.Common.Contracts.Currency;

    internal sealed record CreatedFileSystemNotification (
        ulong CreationTickCount,
        string Path,
        string Name,
        long FileId,
        ProcessInfo ProcessInfo)
        : FileSystemNotification(CreationTickCount, Path, Name, FileId, ProcessInfo),
          ICreatedFileSystemNotification;
}
