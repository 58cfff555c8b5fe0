using System.Collections.Generic;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>One batch of remote changes of a synced folder.</summary>
    public interface ISyncResponse
    {
        FileSystemId SyncFolderId { get; }

        IEnumerable<FileSystemId> DeletedFiles { get; }

        IEnumerable<FileSystemId> DeletedFolders { get; }

        bool IsEmpty { get; }
    }
}
