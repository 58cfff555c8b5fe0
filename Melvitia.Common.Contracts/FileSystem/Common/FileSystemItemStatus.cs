using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>
/// The status of an item of a drive that the cloud knows (a placeholder): whether its content is on disk,
/// whether it is pinned, and whether it is a folder.
/// </summary>
public class FileSystemItemStatus : IFileSystemItemStatus
{
    public FileSystemItemStatus(FileSystemPath path, bool onDisk, bool pinned, bool isDirectory)
    {
        Path = path;
        OnDisk = onDisk;
        Pinned = pinned;
        IsDirectory = isDirectory;
    }

    public FileSystemPath Path { get; }

    public bool OnDisk { get; }

    public bool Pinned { get; }

    public bool IsDirectory { get; }

    /// <summary>An item with a status here has its counterpart in the cloud.</summary>
    public bool SyncedRemotely => true;
}
