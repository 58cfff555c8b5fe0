using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileSystemItemStatus
{
    FileSystemPath Path { get; }

    bool OnDisk { get; }

    bool SyncedRemotely { get; }
}
