using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Starts the sync looper of one subscription.</summary>
    internal interface ISyncClientFactory
    {
        ISyncLooper CreateSyncClient(FileSystemId syncFolderId, string syncToken, bool isResubscribe,
            IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer remotePermissionsConsumer);
    }
}
