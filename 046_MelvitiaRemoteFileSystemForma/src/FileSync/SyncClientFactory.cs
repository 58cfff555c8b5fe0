/*
 * Builds, for each synced project, the chain of objects that polls the remote data sync service: a
 * project-scoped logger, a SyncClientApi, a SyncClient around it and a SyncLooper on top. The
 * constructor only stores the shared services. CreateSyncLooper works out the project ID from the
 * root folder's metadata, through the ID mapping when it is enabled and from the legacy metadata
 * otherwise. It then passes that same ID and logger to every object it creates.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Forge.Dm.Client;
using Autodesk.HttpClient.Contracts;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.Permissions;
using Melvitia.RemoteFileSystem.Contracts;
using MediatR;
using Autodesk.Common.Logging;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    /// <summary>
    /// This class is a factory for creating sync loopers around the ISyncClient implementation.
    /// </summary>
    internal sealed class SyncClientFactory : ISyncClientFactory
    {
        /// <summary>
        /// Tagged with this class's name and used only for the routing logs here, while _rootLogger
        /// stays untagged so per-project loggers can be derived from it.
        /// </summary>
        private readonly ILogger _logger;

        public SyncClientFactory(
            IHttpClientFactory httpClientFactory,
            IAuthenticator authenticator,
            ISyncClientSettings syncClientSettings,
            ILogger logger,
            IMediator mediator,
            ISyncStatusEnabled syncStatusEnabled,
            ISyncScheduler syncScheduler,
            ISyncUpdateFactory syncUpdateFactory,
            IRemoteObjectFactory remoteObjectFactory,
            ISynchronizationFactory synchronizationFactory,
            ISystem system,
            IFormaProjectIdMappingStorage formaProjectIdMapping,
            IPermissionsSyncPolicyFactory permissionsSyncPolicyFactory)
        {
            _logger = logger.CreateContextLogger(new[] { nameof(SyncClientFactory) });
            _httpClientFactory = httpClientFactory;
            _authenticator = authenticator;
            _syncClientSettings = syncClientSettings;
            _rootLogger = logger;
            _mediator = mediator;
            _syncStatusEnabled = syncStatusEnabled;
            _syncScheduler = syncScheduler;
            _syncUpdateFactory = syncUpdateFactory;
            _remoteObjectFactory = remoteObjectFactory;
            _synchronizationFactory = synchronizationFactory;
            _system = system;
            _formaProjectIdMapping = formaProjectIdMapping;
            _permissionsSyncPolicyFactory = permissionsSyncPolicyFactory;
        }

        /// <summary>
        /// Creates a sync looper for the given folder hierarchy.
        /// </summary>
        /// <returns>An ISyncLooper implementation.</returns>
        public ISyncLooper CreateSyncLooper(
            IEnumerable<FileSystemId> syncFolderHierarchy,
            string syncToken,
            bool isResubscribe,
            IRemoteFileSystemSubscriber subscriber,
            IRemotePermissionsConsumer remotePermissionsConsumer)
        {
            // The hierarchy's last entry is taken as the root folder and its first as the BIMDocs
            // folder. A one-entry hierarchy makes both the same folder, and an empty one throws
            // from Last().
            FileSystemId rootFolder = syncFolderHierarchy.Last();
            FileSystemId bimdocsFolder = syncFolderHierarchy.First();

            // Both IDs are assigned in either branch below before they are used.
            var forgeDmProjectId = "";
            var originalForgeDmProjectUrn = "";

            _logger.Log(
                LogType.Debug,
                "CreateSyncLooper routing: IsEnabled={IsEnabled}", 
                _formaProjectIdMapping.IsEnabled);

            if (_formaProjectIdMapping.IsEnabled)
            {
                // Unified path: extract CW project ID from root metadata and translate it via the mapping.
                var cachedProjectData = UnifiedMetaDataHelper.DeserializeUnifiedMetaData(rootFolder.MetaData);
                var cwProjectId = cachedProjectData.ProjectId;
                // A null result means the mapping has no entry for this CW project ID.
                var mappedProjectId = _formaProjectIdMapping.TryGetForgeDmProjectId(cwProjectId);

                _logger.Log(
                    LogType.Debug,
                    "CW path: cwProjectId={CwProjectId}, bridgeResult={BridgeResult}", 
                    cwProjectId, 
                    mappedProjectId ?? "(null - falling back to RootFolderUrn)");

                // When the mapping has no entry, the cached RootFolderUrn is used as the project
                // ID instead.
                var projectIdForForma = mappedProjectId ??
                                       cachedProjectData.RootFolderUrn;

                // The prefixed result is what SyncClientApi receives and strips again for its
                // URLs. It also serves as the original URN, since this path has no separate one.
                forgeDmProjectId = UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(projectIdForForma);
                originalForgeDmProjectUrn = forgeDmProjectId;
            }
            else
            {
                // Legacy path: reverse-construct DM URN from metadata
                var metaData = rootFolder.ToProjectMetaData();
                forgeDmProjectId = metaData.ProjectId;
                
                // The stored original URN is parsed into a ForgeDmUrn and turned back into a
                // string before it is handed to the looper.
                originalForgeDmProjectUrn = ForgeDmUrn.FromString(metaData.OriginalProjectUrn).ToString();
                _logger.Log(
                    LogType.Debug,
                    "Legacy path: forgeDmProjectId={ForgeDmProjectId}", 
                    forgeDmProjectId);
            }

            // Every object for this project logs through this one logger, whose ProjectId property
            // shows which project a log line belongs to.
            var specificProjectLogger = _rootLogger.CreateContextLogger(
                new[] { "SyncClient" },
                new[]
                {
                    new KeyValuePair<string, string>("ProjectId", forgeDmProjectId)
                });

            // A new SyncClientApi is built on every call, so each looper owns its own HTTP client
            // and its own header lock.
            var syncClientApi = new SyncClientApi(
                _httpClientFactory,
                _authenticator,
                _syncClientSettings,
                _synchronizationFactory,
                _system,
                specificProjectLogger,
                forgeDmProjectId);

            // The data source type string and the project ID go to both the SyncClient and the
            // SyncLooper, and a new permissions sync policy is created for each looper.
            return new SyncLooper(
                new SyncClient(new SyncClientApiHelper(_authenticator, syncClientApi), _syncUpdateFactory,
                    _authenticator, _remoteObjectFactory, _mediator, subscriber, specificProjectLogger
                    , remotePermissionsConsumer,
                    "Autodesk.DataSourceType.BIMDocs",
                    bimdocsFolder,
                    rootFolder,
                    isResubscribe,
                    syncToken,
                    forgeDmProjectId,
                    _permissionsSyncPolicyFactory.Create()),
                specificProjectLogger,
                rootFolder,
                subscriber,
                _syncStatusEnabled,
                _syncScheduler,
                "Autodesk.DataSourceType.BIMDocs",
                forgeDmProjectId,
                originalForgeDmProjectUrn);
        }

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IAuthenticator _authenticator;
        private readonly ISyncClientSettings _syncClientSettings;
        private readonly ILogger _rootLogger;
        private readonly IMediator _mediator;
        private readonly ISyncStatusEnabled _syncStatusEnabled;
        private readonly ISyncScheduler _syncScheduler;
        private readonly ISyncUpdateFactory _syncUpdateFactory;
        private readonly IRemoteObjectFactory _remoteObjectFactory;
        private readonly ISynchronizationFactory _synchronizationFactory;
        private readonly ISystem _system;
        private readonly IFormaProjectIdMappingStorage _formaProjectIdMapping;
        private readonly IPermissionsSyncPolicyFactory _permissionsSyncPolicyFactory;
    }
}
