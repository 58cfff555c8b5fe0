using System.Diagnostics.CodeAnalysis;
using System.Runtime;

#nullable disable

namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Represents a response indicating that a sync operation failed.
    /// </summary>
    /// <param name="SyncFolderId">The file system ID of the folder that was attempted to sync.</param>
    /// <param name="Exception">The actual failure exception.</param>
    public sealed record FailedSyncResponse(Melvitia.FileSystem.Common.Contracts.IFileSystemId SyncFolderId, System.Exception Exception)
        : Melvitia.RemoteFileSystem.Contracts.IFailedSyncResponse;
}
