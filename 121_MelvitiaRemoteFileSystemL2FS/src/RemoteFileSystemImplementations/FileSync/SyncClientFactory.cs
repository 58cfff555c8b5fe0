/*
 * Creates one sync looper per subscribed folder, each wrapping a new SyncClient. The injected
 * services are shared by every client it builds, while each looper gets its own project-tagged
 * logger, request id builder and permissions sync policy. The constructor only stores its
 * arguments.
 */
using System.Collections.Generic;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations.FileSync
{
    internal class SyncClientFactory : ISyncClientFactory
    {
        private readonly IL2FSClient l2fsClient;
        private readonly IRemoteFileSystemSettings settings;
        private readonly IPermissionsSyncPolicyFactory permissionsSyncPolicyFactory;
        private readonly ILogger logger;
        private readonly IAuthenticator authenticator;
        private readonly ISyncStatusEnabled syncStatusEnabled;
        private readonly ISyncScheduler syncScheduler;
        private readonly IProjectInfoCacheWriter projectInfoCacheWriter;
        private readonly IRemoteFileSystemCurrencyFactory factory;
        private readonly IRequestIdBuilderFactory requestIdBuilderFactory;

        public SyncClientFactory(IL2FSClient l2fsClient, IRemoteFileSystemSettings settings,
            IPermissionsSyncPolicyFactory permissionsSyncPolicyFactory, ILogger logger,
            IAuthenticator authenticator, ISyncStatusEnabled syncStatusEnabled,
            ISyncScheduler syncScheduler, IProjectInfoCacheWriter projectInfoCacheWriter,
            IRemoteFileSystemCurrencyFactory factory, IRequestIdBuilderFactory requestIdBuilderFactory)
        {
            // Stored without null checks; SyncClient later rejects null for the client and the
            // currency factory.
            this.l2fsClient = l2fsClient;
            this.settings = settings;
            this.permissionsSyncPolicyFactory = permissionsSyncPolicyFactory;
            this.logger = logger;
            this.authenticator = authenticator;
            this.syncStatusEnabled = syncStatusEnabled;
            this.syncScheduler = syncScheduler;
            this.projectInfoCacheWriter = projectInfoCacheWriter;
            this.factory = factory;
            this.requestIdBuilderFactory = requestIdBuilderFactory;
        }

        /// <summary>
        /// The project and hub ids come from the folder's metadata, which SyncClient's constructor
        /// parses again for its own project info.
        /// </summary>
        public ISyncLooper CreateSyncClient(FileSystemId syncFolderId, string syncToken, bool isResubscribe,
            IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer remotePermissionsConsumer)
        {
            var projectMetaData = L2FSMetaData.DeserializeProjectMetaData(MetaData.Deserialize(syncFolderId.MetaData));
            var projectId = projectMetaData.ProjectId;
            var hubId = projectMetaData.HubId;
            // Every log line from this client and its looper is tagged with the project id.
            var tempLogger = logger.CreateContextLogger(new[] { "SyncClient" }, new[] { new KeyValuePair<string, string>("ProjectId", projectId) });

            // Sync runs have no caller execution context, so the builder starts from an empty one
            // plus the settings' analytics id; its service name is then set to the client's
            // analytics id before any request id is built.
            var requestIdBuilder = requestIdBuilderFactory.Create(Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext.Empty, settings.AnalyticsId);
            requestIdBuilder.SetServiceName(l2fsClient.AnalyticsId);

            // The looper and the client get the same logger, folder id, subscriber and file system
            // type.
            return new SyncLooper(new SyncClient(l2fsClient, tempLogger, authenticator, subscriber, projectInfoCacheWriter, factory, permissionsSyncPolicyFactory.Create(), remotePermissionsConsumer, requestIdBuilder,
                                                                 settings.RemoteFileSystemType, syncFolderId,
                                                                 isResubscribe, syncToken),
                                  tempLogger, syncFolderId, subscriber, syncStatusEnabled,
                                  syncScheduler, settings.RemoteFileSystemType, projectId, hubId);
        }
    }
}
