/*
 * Creates a sync looper for a folder hierarchy from a sync token. It is wired to a subscriber for
 * file system changes and a consumer for permission updates, and a flag marks resubscription.
 */
using System.Collections.Generic;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal interface ISyncClientFactory
    {
        ISyncLooper CreateSyncLooper(
            IEnumerable<FileSystemId> syncFolderHierarchy,
            string syncToken,
            bool isResubscribe,
            IRemoteFileSystemSubscriber subscriber,
            IRemotePermissionsConsumer remotePermissionsConsumer);
    }
}
