using System;

using Melvitia.FileSystem.Common.Contracts;


namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Used to interact with an operation to sync down a cloud subscription.
/// </summary>
public interface IFailedSyncResponse
{
    /// <summary>
    /// The <see cref="IFileSystemId"/> of the folder this was intended to sync down.
    /// </summary>
    IFileSystemId SyncFolderId { get; }

    /// <summary>
    /// The exception that caused the sync down failure.
    /// </summary>
    Exception Exception { get; }
}
