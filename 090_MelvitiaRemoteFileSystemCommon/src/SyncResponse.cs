/*
 * Holds one sync result: the current and deleted files and folders of a sync folder and a response
 * type. IsEmpty is true only when none of the four sequences yields an element.
 */
using System.Collections.Generic;
using System.Linq;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common
{
    public sealed record SyncResponse(FileSystemId SyncFolderId, IEnumerable<IRemoteFile> CurrentFiles, IEnumerable<FileSystemId> DeletedFiles,
        IEnumerable<IRemoteFolder> CurrentFolders,
        IEnumerable<FileSystemId> DeletedFolders, SyncResponseType ResponseType) : ISyncResponse
    {
        public bool IsEmpty => !CurrentFiles.Any() && !CurrentFolders.Any() && !DeletedFiles.Any() && !DeletedFolders.Any();
    }
}
