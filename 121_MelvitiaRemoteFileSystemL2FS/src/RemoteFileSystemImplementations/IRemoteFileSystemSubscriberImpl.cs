using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal interface IRemoteFileSystemSubscriberImpl
    {
        Task CreateSubscriberAsync(FileSystemId syncFolderId, string syncToken, bool isResubscribe, IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer remotePermissionsConsumer);

        Task CancelSubscriberAsync(IFileSystemId syncFolderId);
    }
}
