using System.Collections.Generic;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>One batch of remote changes of a synced folder, and what kind of sync gave it.</summary>
    public interface ISyncResponse
    {
        FileSystemId SyncFolderId { get; }

        IEnumerable<IRemoteFile> CurrentFiles { get; }

        IEnumerable<FileSystemId> DeletedFiles { get; }

        IEnumerable<IRemoteFolder> CurrentFolders { get; }

        IEnumerable<FileSystemId> DeletedFolders { get; }

        SyncResponseType ResponseType { get; }

        bool IsEmpty { get; }
    }
}
