namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>
    /// Identifies a remote file or folder: its unique id plus the remote file system's own
    /// metadata (serialised), which that file system needs to address the item.
    /// </summary>
    public interface IFileSystemId
    {
        SyncObjectId UniqueId { get; }

        string MetaData { get; }

        byte[] Serialize();
    }
}
