namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileSystemItemStatus
{
    bool OnDisk { get; }

    bool SyncedRemotely { get; }
}
