/*
 * Starts and stops background sync for a remote folder. CreateSubscriberAsync asks the sync client
 * factory for a looper bound to the folder, token, resubscribe flag, subscriber and permissions
 * consumer. It then hands that looper to the looper manager to start. CancelSubscriberAsync passes
 * only the folder id to the manager, so stopping depends on the id used at start.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    internal sealed class RemoteFileSystemSubscriberImpl : IRemoteFileSystemSubscriberImpl
    {
        private ISyncClientFactory syncClientFactory;
        private ISyncLooperManager syncLooperManager;

        public RemoteFileSystemSubscriberImpl(ISyncClientFactory syncClientFactory, ISyncLooperManager syncLooperManager)
        {
            this.syncClientFactory = syncClientFactory;
            this.syncLooperManager = syncLooperManager;
        }

        public async Task CreateSubscriberAsync(FileSystemId syncFolderId, string syncToken, bool isResubscribe, IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer remotePermissionsConsumer)
        {
            // The looper is only built here; it does not run until the manager starts it on the
            // next line.
            var syncLooper = this.syncClientFactory.CreateSyncClient(syncFolderId, syncToken, isResubscribe, subscriber, remotePermissionsConsumer);

            // The folder id is passed alongside the looper, and it is the only value
            // CancelSubscriberAsync later gives the manager to stop it.
            await this.syncLooperManager.StartSyncLooperAsync(syncLooper, syncFolderId).ConfigureAwait(false);
        }

        public Task CancelSubscriberAsync(IFileSystemId syncFolderId)
        {
            // The manager's task is returned directly, so any failure to stop shows up when the
            // caller awaits it.
            return this.syncLooperManager.StopSyncLooperAsync(syncFolderId);
        }
    }
}
