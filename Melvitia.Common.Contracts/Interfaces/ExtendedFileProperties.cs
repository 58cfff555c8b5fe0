using System.Runtime.InteropServices.ComTypes;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>What the file system reported of an item with a change notification: its file id and last write time.</summary>
public sealed class ExtendedFileProperties
{
    public ExtendedFileProperties(long fileId, FILETIME? lastModificationTime)
    {
        FileId = fileId;
        LastModificationTime = lastModificationTime;
    }

    public long FileId { get; }

    public FILETIME? LastModificationTime { get; }
}
