/*
 * Builds sync store access for one subscription, binding a remote file system, its path and folder
 * id to a given store.
 */
using Autodesk.Common.IO;

using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

using SyncEngine;

namespace Melvitia.Core
{
    internal interface ISyncStoreAccessFactory
    {
        ISyncStoreAccess Create(IRemoteFileSystem remoteFileSystem, FolderRelativePath subscriptionPath, FileSystemId subscriptionFolderId, ISyncStore syncStore);
    }
}
