/*
 * Exposes a cloud document service as a remote file system, covering hub and project listing,
 * download, upload and versioning, folder and file moves, locking, permanent IDs, naming
 * standards, custom attributes and viewable processing. Each call builds a RequestContext from the
 * authenticator and the caller's ExecutionContext, then delegates to the injected ForgeDM, Forma,
 * transfer or derivative client. Item identity travels as FileSystemId values whose serialized
 * MetaData distinguishes root, hub, project, folder and file, and many methods decode that
 * metadata before choosing a path. When the project ID mapping storage is enabled, CW-side IDs are
 * translated through its bridge table into ForgeDM project and hub IDs, and
 * ResolveSubscriptionMetaDataAsync is where this class writes entries into that table. Root folder
 * URNs found during translation are cached per ForgeDM project in one concurrent dictionary shared
 * by all callers of the instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.Forge.Dm.Client.Entities.Bim360;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Autodesk.Forge.Dm.Client.Entities.Responses;
using Autodesk.HttpClient.Forma.Requests;
using Autodesk.HttpClient.Forma.Responses;
using Autodesk.JsonApi.Model;
using Autodesk.Storage.Client;
using Autodesk.Storage.Client.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Derivative;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.PermanentIds;
using Melvitia.RemoteFileSystem.Forma.FileSync;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Melvitia.RemoteFileSystem.Forma.Properties;
using Melvitia.RemoteFileSystem.Forma.Server;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Melvitia.RemoteFileSystem.Forma.Integration.DM.V1;

using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Tags = Melvitia.Common.Utilities.Tags;
using Task = System.Threading.Tasks.Task;

using NamingStandardRuleConfiguration = Melvitia.Common.Contracts.FileSystem.Common.NamingStandardRuleConfiguration;
using Newtonsoft.Json;
using Melvitia.RemoteFileSystem.Forma.ActivityService;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using CommonWorkspaceProjectProvider = Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// Apart from the root folder URN cache, every field is assigned once in the constructor and
    /// never reassigned, so concurrent calls share only that cache and the injected clients.
    /// </summary>
    internal sealed class RemoteFileSystem : IRemoteFileSystem, ILargeListItemSearch
    {
        // Telemetry span names must match the regex /^[a-zA-Z0-9][a-zA-Z0-9_.:{} ()/-]+$/
        // (no literal '?', '&', or '=' — those break the OTel tracer provider registered
        // on the old CW DACS image we run on). Query strings are intentionally omitted.
        private const string TelemetrySpanOssUploadUrl =
            "GET /oss/v2/buckets/{bucket}/objects/{object}/signeds3upload";
        /// <summary>
        /// Span name used to time the item registration call in CreateFileAsync; it must obey the
        /// same character rule as the upload span above.
        /// </summary>
        private const string TelemetrySpanProjectsItemsUrl =
            "POST data/v1/projects/{project_id}/items";

        /// <summary>
        /// Check throws when MetaData is null or whitespace, or when the decoded format is anything
        /// other than File, so a folder, project, hub or root ID is rejected rather than misread as
        /// a file; GetProjectId and GetFileVersionUrn depend on this rejection.
        /// </summary>
        public static IFileMetaData GetFileMetaData(FileSystemId id)
        {
            Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));
            var decodedMetaData = MetaData.Deserialize(id.MetaData);
            Check.IsTrue(decodedMetaData.Format == MetaDataFormat.File, nameof(id));
            return decodedMetaData.DeserializeFileData();
        }

        private readonly IAuthenticator _authenticator;
        private readonly ISyncClientFactory _syncClientFactory;
        private readonly IForgeDmClientExtended _forgeDm;
        private readonly IFileTransferClient _fileTransferClient;
        private readonly IDerivativeConnection _derivative;
        private readonly IScopesHelper _scopesHelper;
        private readonly ILogger _logger;
        private readonly IFormaClient _formaClient;
        private readonly INameBlockRuleAssembler _ruleAssembler;
        private readonly INamingStandardV2Assembler _namingStandardV2Assembler;
        private readonly ISyncLooperManager _syncLooperManager;
        private readonly IProjectRootFolderProvider _projectRootFolderProvider;
        /// <summary>
        /// Bridge table between CW project IDs and ForgeDM project and hub IDs; its IsEnabled flag
        /// switches several methods between translated and untranslated ID handling.
        /// </summary>
        private readonly IFormaProjectIdMappingStorage _formaProjectIdMapping;
        private readonly IActivityServiceClient _activityClient;
        private readonly IProjectManager _projectManager;
        private readonly IFeatureFlags _featureFlags;
        /// <summary>
        /// Keyed by ForgeDM project ID with ordinal comparison and filled only through TryAdd, so
        /// the first URN stored for a project stays; this class never removes entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _forgeDmRootFolderUrnCache =
            new ConcurrentDictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// Fixes the identity properties of this file system, then stores the dependencies; the
        /// logger is replaced by a context logger rather than stored as given.
        /// </summary>
        public RemoteFileSystem(IForgeDmClientExtended forgeDm, IStorageClient storageClient, IAuthenticator authenticator,
            ISyncClientFactory syncClientFactory, IFileTransferClient fileTransferClient, IDerivativeConnection derivative,
            IScopesHelper scopesHelper, ILogger logger,
            IFormaClient formaClient, INameBlockRuleAssembler ruleAssembler,
            INamingStandardV2Assembler namingStandardV2Assembler,
            ISyncLooperManager syncLooperManager, IProjectRootFolderProvider projectRootFolderProvider,
            IFormaProjectIdMappingStorage formaProjectIdMapping, IActivityServiceClient activityClient, IProjectManager projectManager, IFeatureFlags featureFlags)
        {
            Check.IsNotNull(forgeDm, nameof(forgeDm));
            Check.IsNotNull(storageClient, nameof(storageClient));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(syncClientFactory, nameof(syncClientFactory));
            Check.IsNotNull(fileTransferClient, nameof(fileTransferClient));
            Check.IsNotNull(derivative, nameof(derivative));
            Check.IsNotNull(scopesHelper, nameof(scopesHelper));
            Check.IsNotNull(formaClient, nameof(formaClient));
            Check.IsNotNull(namingStandardV2Assembler, nameof(namingStandardV2Assembler));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(syncLooperManager, nameof(syncLooperManager));
            Check.IsNotNull(projectRootFolderProvider, nameof(projectRootFolderProvider));
            Check.IsNotNull(formaProjectIdMapping, nameof(formaProjectIdMapping));
            Check.IsNotNull(activityClient, nameof(activityClient));
            Check.IsNotNull(projectManager, nameof(projectManager));
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            RemoteFileSystemType = "Autodesk.DataSourceType.BIMDocs";
            // The root ID's unique part is the type string itself, and its Root metadata format is
            // what GetChildrenAsync switches on to list hubs.
            RootFolderId = new FileSystemId(new SyncObjectId(RemoteFileSystemType), MetaData.CreateRootMetaData());
            DisplayName = "Autodesk Forma";
            ShortDisplayName = "Forma";
            FolderName = new FileSystemName("ACCDocs");
            DataSourceId = new Guid("031F89D1-4EE3-4ED1-AF4D-E6B61343753F");
            ImmutableUniqueId = "Autodesk Docs";
            // The icon is looked up beside the executing assembly's file, so it does not depend on
            // the process working directory.
            string directoryName = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;
            IconPath = new FilePath(Path.Combine(directoryName, "AutodeskFormaIcon.ico"));
            _forgeDm = forgeDm;
            _authenticator = authenticator;
            _syncClientFactory = syncClientFactory;
            _fileTransferClient = fileTransferClient;
            _derivative = derivative;
            _scopesHelper = scopesHelper;
            // Wrapping the logger adds this class name as context to every log line written below.
            _logger = logger.CreateContextLogger(new[] { nameof(RemoteFileSystem) });
            _formaClient = formaClient;
            _ruleAssembler = ruleAssembler;
            _namingStandardV2Assembler = namingStandardV2Assembler;
            _syncLooperManager = syncLooperManager;
            _projectRootFolderProvider = projectRootFolderProvider;
            _formaProjectIdMapping = formaProjectIdMapping;
            _activityClient = activityClient;
            _projectManager = projectManager;
            _featureFlags = featureFlags;
        }

        public bool IsEnabled => true;

        public string RemoteFileSystemType { get; }

        public FileSystemId RootFolderId { get; }
        public string DisplayName { get; }
        public string ShortDisplayName { get; }
        public FileSystemName FolderName { get; }
        public Guid DataSourceId { get; }
        public string ImmutableUniqueId { get; }
        public FilePath IconPath { get; }
        public bool IsHubSupportViewOnline => false;
        public bool SupportsISONamingStandard => true;
        public bool SupportsOnDemandFileViewableProcessing => true;

        public bool CanUploadToSubscriptionRoot => false;

        /// <summary>
        /// Only two levels are listed here: a Root ID yields hubs and a Hub ID yields that hub's
        /// projects; any other metadata format, including projects and folders, throws
        /// InvalidOperationException.
        /// </summary>
        public async Task<GetChildrenResponse> GetChildrenAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, CancellationToken ct)
        {
            switch (MetaData.Deserialize(parentFolderId.MetaData).Format)
            {
                case MetaDataFormat.Root:
                    return await GetRootChildrenAsync(executionContext, ct).ConfigureAwait(false);
                case MetaDataFormat.Hub:
                    return await GetHubChildrenAsync(executionContext, parentFolderId, ct).ConfigureAwait(false);
                default:
                    throw new InvalidOperationException("Invalid meta data format");
            }
        }

        private async Task<GetChildrenResponse> GetRootChildrenAsync(ExecutionContext executionContext, CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            var hubsResponse = await _forgeDm.GetHubsAsync(context, RootFolderId, ct).ConfigureAwait(false);
            // Root listings pass false as the second argument and hub listings pass true.
            return new GetChildrenResponse(hubsResponse, false);
        }

        private async Task<GetChildrenResponse> GetHubChildrenAsync(
            ExecutionContext executionContext, IFileSystemId hubId, CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            var hubContentsResponse = await _forgeDm.GetHubProjectsAsync(context, hubId, _logger, ct).ConfigureAwait(false);
            return new GetChildrenResponse(hubContentsResponse, true);
        }

        /// <summary>
        /// A hidden file comes back as null instead of a response, so callers see it as absent.
        /// </summary>
        public async Task<SingleFileResponse> GetFileAsync(ExecutionContext executionContext, FileSystemId fileId,
            CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            var fileResponse = await _forgeDm.GetFileAsync(context, fileId, ct).ConfigureAwait(false);
            return fileResponse.Hidden ? null : new SingleFileResponse(fileResponse);
        }

        /// <summary>
        /// Same hidden rule as GetFileAsync: a hidden folder is returned as null.
        /// </summary>
        public async Task<ISingleFolderResponse> GetFolderAsync(ExecutionContext executionContext, FileSystemId folderId,
            CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            var folderResponse = await _forgeDm.GetFolderAsync(context, folderId, ct).ConfigureAwait(false);
            return folderResponse.Hidden ? null : new SingleFolderResponse(folderResponse);
        }

        /// <summary>
        /// Bytes are pulled straight from object storage: the StorageUrn in the file metadata is
        /// parsed into bucket and key, and the transfer is authorized with project scopes from the
        /// scopes helper, writing into the caller's stream.
        /// </summary>
        public async Task DownloadAsync(ExecutionContext executionContext, FileSystemId fileId, Stream output, CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);
            IFileMetaData fileMetadata = fileId.ToFileMetaData();

            OssObject ossObject = StorageClientHelpers.GetOssObject(new Uri(fileMetadata.StorageUrn));
            string projectScopes = await _scopesHelper.GetProjectScopesAsync(executionContext, fileId, ct)
                .ConfigureAwait(false);
            await _fileTransferClient
                .DownloadFileAsync(ossObject.Bucket, ossObject.Key, projectScopes, output, requestContext.RequestId, ct)
                .ConfigureAwait(false);
            // Runs only after the transfer finished and is not awaited, so the download returns
            // without waiting for the activity record; the project ID has its leading b. removed
            // first.
            _activityClient.RecordDownloadAsync(fileId.UniqueId.Value, TrimForgeDmBDotPrefix(fileMetadata.ProjectId))
                .FireAndForget();
        }

        /// <summary>
        /// A new version needs three steps in this order: reserve version storage, upload the temp
        /// file into it, then create the version that points at the storage ID from the first step,
        /// which is what ties the upload to the version.
        /// </summary>
        public async Task<SingleFileResponse> UpdateFileAsync(ExecutionContext executionContext, FileSystemId fileId,
            IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, FilePath tempFilePath,
            CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);
            CreateStorageResponse createStorageResponse =
                await _forgeDm.CreateFileVersionStorageAsync(requestContext, fileId, ct).ConfigureAwait(false);

            // Derive bucket/key from the signed upload URL. This is valid for both new files and versions.
            OssObject ossData = StorageClientHelpers.GetOssObject(new Uri(createStorageResponse.Id));
            // Scopes are resolved from the existing file's ID.
            string projectScopes = await _scopesHelper.GetProjectScopesAsync(executionContext, fileId, ct)
                .ConfigureAwait(false);
            await _fileTransferClient.UploadFileAsync(ossData.Bucket, ossData.Key, projectScopes, tempFilePath, requestContext.RequestId, ct).ConfigureAwait(false);

            return new SingleFileResponse(await _forgeDm
                .CreateVersionAsync(requestContext, fileId, createStorageResponse.Id, referencedFileIds, circularReferenceParentFileIds, ct).ConfigureAwait(false));
        }

        /// <summary>
        /// Same reserve, upload and register sequence as UpdateFileAsync, but creating a new item;
        /// the upload and the item creation are each timed in their own debug performance span.
        /// </summary>
        public async Task<SingleFileResponse> CreateFileAsync(ExecutionContext executionContext, IFileSystemId parentFolderId,
            FileSystemName name, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);

            // A CW project root parent is replaced by the matching ForgeDM root folder ID before
            // any storage is reserved, so storage, scopes and item creation all target the
            // translated parent.
            if (IsCwSubscriptionRoot(parentFolderId))
            {
                parentFolderId = await TranslateCwRootToForgeDmIdAsync(parentFolderId, ct).ConfigureAwait(false);
            }

            CreateStorageResponse createStorageResponse =
                await _forgeDm.CreateInitialVersionStorageAsync(requestContext, parentFolderId, name, ct).ConfigureAwait(false);

            OssObject ossData = StorageClientHelpers.GetOssObject(new Uri(createStorageResponse.Id));
            // The new file has no ID yet, so scopes come from the possibly translated parent
            // folder.
            string projectScopes = await _scopesHelper.GetProjectScopesAsync(executionContext, parentFolderId, ct)
                .ConfigureAwait(false);

            // Both spans share this single tag naming the remote file system type.
            var tags = new[]
            {
                new KeyValuePair<string, string>("rfs", RemoteFileSystemType)
            };
            // This span encloses only the upload, so its duration excludes storage reservation and
            // item registration.
            using (_logger.CreatePerformanceLog(
                LogType.Debug,
                Tags.Telemetry,
                ActivityKind.Client,
                tags,
                TelemetrySpanOssUploadUrl))
            {
                await _fileTransferClient.UploadFileAsync(ossData.Bucket, ossData.Key, projectScopes, tempFilePath, requestContext.RequestId, ct).ConfigureAwait(false);
            }
            RemoteFile createItemResponse;
            using (_logger.CreatePerformanceLog(
                LogType.Debug,
                Tags.Telemetry,
                ActivityKind.Client,
                tags,
                TelemetrySpanProjectsItemsUrl))
            {
                createItemResponse = await _forgeDm
                    .CreateItemAsync(requestContext, parentFolderId, name, createStorageResponse.Id, referencedFileIds, circularReferenceParentFileIds, ct)
                    .ConfigureAwait(false);
            }
            return new SingleFileResponse(createItemResponse);
        }

        /// <summary>
        /// Translates a CW project root parent exactly as CreateFileAsync does, then issues one
        /// folder creation call.
        /// </summary>
        public async Task<ISingleFolderResponse> CreateFolderAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, FileSystemName name, CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);

            if (IsCwSubscriptionRoot(parentFolderId))
            {
                parentFolderId = await TranslateCwRootToForgeDmIdAsync(parentFolderId, ct).ConfigureAwait(false);
            }

            return new SingleFolderResponse(await _forgeDm
                .CreateFolderAsync(requestContext, parentFolderId, name, ct).ConfigureAwait(false));
        }

        /// <summary>
        /// True only when the bridge is enabled, the ID decodes as Project metadata, and the bridge
        /// table knows a ForgeDM project for its project ID; folders inside a project and unmapped
        /// projects return false and are used unchanged by the callers.
        /// </summary>
        private bool IsCwSubscriptionRoot(IFileSystemId id)
        {
            if (!_formaProjectIdMapping.IsEnabled)
            {
                return false;
            }

            var metaData = MetaData.Deserialize(id.MetaData);
            if (metaData.Format != MetaDataFormat.Project)
            {
                return false;
            }

            var projectMetaData = metaData.DeserializeProjectData();
            return _formaProjectIdMapping.TryGetForgeDmProjectId(projectMetaData.ProjectId) != null;
        }

        /// <summary>
        /// Maps a CW project ID to its ForgeDM project, then that project to its hub, then resolves
        /// the root folder URN, throwing ExpectedException at the first step that finds nothing.
        /// For example, a CW project mapped to ForgeDM project P in hub H with root folder R
        /// becomes an ID whose unique part is R and whose project metadata holds H, P and R, so
        /// later calls address the project's root folder.
        /// </summary>
        private async Task<IFileSystemId> TranslateCwRootToForgeDmIdAsync(IFileSystemId cwRootId, CancellationToken ct)
        {
            var metaData = MetaData.Deserialize(cwRootId.MetaData);
            var projectData = metaData.DeserializeProjectData();

            var forgeDmProjectId = _formaProjectIdMapping.TryGetForgeDmProjectId(projectData.ProjectId)
                ?? throw new ExpectedException(
                    $"Cannot resolve ForgeDM project ID for CW project {projectData.ProjectId}",
                    "AccDocs.TranslateCwRoot",
                    null,
                    "ForgeDM project ID resolution failed");

            // The hub lookup is keyed by the ForgeDM project ID found above, not by the CW project
            // ID.
            var forgeDmHubId = _formaProjectIdMapping.TryGetForgeDmHubId(forgeDmProjectId)
                ?? throw new ExpectedException(
                    $"Cannot resolve ForgeDM hub ID for project {forgeDmProjectId}. Bridge table may be incomplete.",
                    "AccDocs.TranslateCwRoot",
                    null,
                    "ForgeDM hub ID resolution failed");

            var rootFolderUrn = await GetOrResolveForgeDmRootFolderUrnAsync(forgeDmProjectId, forgeDmHubId, ct).ConfigureAwait(false);

            _logger.Log(LogType.Debug, "Translated CW root to ForgeDM: CW project={0} -> ForgeDM project={1}, hub={2}, rootUrn={3}",
                projectData.ProjectId, forgeDmProjectId, forgeDmHubId, rootFolderUrn);

            var forgeDmMetaData = MetaData.CreateProjectMetaData(forgeDmHubId, forgeDmProjectId, rootFolderUrn);
            return new FileSystemId(new SyncObjectId(rootFolderUrn), forgeDmMetaData);
        }

        /// <summary>
        /// A cache hit returns with no network call. On a miss the URN is fetched, a null or blank
        /// result throws instead of being cached, and a good result is stored with TryAdd; when two
        /// callers race, the first stored value wins, while each caller still returns the value it
        /// fetched.
        /// </summary>
        private async Task<string> GetOrResolveForgeDmRootFolderUrnAsync(string forgeDmProjectId, string forgeDmHubId, CancellationToken ct)
        {
            if (_forgeDmRootFolderUrnCache.TryGetValue(forgeDmProjectId, out var cachedRootFolderUrn))
            {
                return cachedRootFolderUrn;
            }

            var rootFolderUrn = await ResolveForgeDmRootFolderUrnAsync(forgeDmProjectId, forgeDmHubId, ct).ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(rootFolderUrn))
            {
                throw new ExpectedException(
                    $"Cannot resolve ForgeDM root folder URN for hub={forgeDmHubId}, project={forgeDmProjectId}. File operations at the project root are not supported until the project is re-subscribed.",
                    "AccDocs.TranslateCwRoot",
                    null,
                    "ForgeDM root folder URN resolution failed");
            }

            _forgeDmRootFolderUrnCache.TryAdd(forgeDmProjectId, rootFolderUrn);
            return rootFolderUrn;
        }

        /// <summary>
        /// TryAdd leaves an existing entry untouched, so seeding never overwrites a URN that was
        /// already resolved or seeded.
        /// </summary>
        internal void SeedForgeDmRootFolderUrnCache(string forgeDmProjectId, string rootFolderUrn)
        {
            _forgeDmRootFolderUrnCache.TryAdd(forgeDmProjectId, rootFolderUrn);
        }

        /// <summary>
        /// A null or blank result is turned into an ExpectedException by
        /// GetOrResolveForgeDmRootFolderUrnAsync.
        /// </summary>
        private async Task<string?> ResolveForgeDmRootFolderUrnAsync(string forgeDmProjectId, string forgeDmHubId, CancellationToken ct)
        {
            return await _forgeDm.GetProjectRootFolderUrnAsync(forgeDmHubId, forgeDmProjectId, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Moves and renames in one request: the project comes from the file's own metadata, while
        /// the target folder, new name and custom attributes go into the move request.
        /// </summary>
        public Task<SingleFileResponse?> MoveFileToAsync(
            ExecutionContext executionContext,
            FileSystemId fileId,
            FileSystemName newName,
            IFileSystemId targetFolderId,
            IEnumerable<FileCustomAttribute> attributes,
            CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);

            IFileMetaData fileMetaData = fileId.ToFileMetaData();
            return MoveFileWithAttributesAsync(requestContext, fileId, fileMetaData, newName, targetFolderId, attributes, ct);
        }

        private async Task<SingleFileResponse?> MoveFileWithAttributesAsync(
            RequestContext requestContext,
            FileSystemId fileId,
            IFileMetaData fileMetaData,
            FileSystemName newName,
            IFileSystemId targetFolderId,
            IEnumerable<FileCustomAttribute> attributes,
            CancellationToken ct)
        {
            // The project ID is sent without its leading b. and must still be non-blank after
            // trimming, or Check throws.
            string projectId = TrimForgeDmBDotPrefix(fileMetaData.ProjectId);
            Check.IsNotNullOrWhitespace(projectId, nameof(fileMetaData.ProjectId));
            // Null attributes are treated as an empty list, so the request always carries an
            // attribute collection.
            attributes = attributes ?? new List<FileCustomAttribute>();
            List<DocumentAttribute> documentAttributes = attributes
                .Select(attr => new DocumentAttribute(attr.Id, attr.Value)).ToList();
            Document document = new Document(
                fileId.UniqueId.Value,
                newName.Value,
                documentAttributes);
            MoveDocumentRequest request = new MoveDocumentRequest(projectId, targetFolderId.UniqueId.Value, document);
            // Errors reported by the service throw inside HandleMoveDocumentsAsync before a result
            // is picked.
            var moveDocumentResponse = await HandleMoveDocumentsAsync(request).ConfigureAwait(false);
            DocumentResponse singleMoveResult = GetSingleMoveResult(moveDocumentResponse);
            // The response is turned into fresh file metadata and the file is read again, so the
            // returned response reflects server state after the move.
            var movedRemoteFile = await CreateRemoteFileForMovedResponseAsync(requestContext, singleMoveResult, fileMetaData, ct)
                .ConfigureAwait(false);
            return new SingleFileResponse(movedRemoteFile);
        }

        private async Task<SingleFileResponse?> RenameFileWithAttributesAsync(
            RequestContext requestContext,
            IFileMetaData fileMetaData,
            FileSystemName newName,
            IEnumerable<FileCustomAttribute> attributes,
            CancellationToken ct)
        {
            // Trimmed and checked the same way as in the move path.
            string projectId = TrimForgeDmBDotPrefix(fileMetaData.ProjectId);
            Check.IsNotNullOrWhitespace(projectId, nameof(fileMetaData.ProjectId));
            attributes = attributes ?? Enumerable.Empty<FileCustomAttribute>();

            List<DocumentAttribute> documentAttributes = attributes
                .Select(attr => new DocumentAttribute(attr.Id, attr.Value)).ToList();

            // The rename targets the version URN from the file metadata and sends no description.
            var request = new RenameDocumentWithAttributesRequest(
                projectId,
                fileMetaData.VersionUrn,
                newName.Value,
                description: null,
                attributes: documentAttributes);

            DocumentResponse documentResponse = await HandleRenameDocumentWithAttributesAsync(request).ConfigureAwait(false);
            var movedRemoteFile = await CreateRemoteFileForMovedResponseAsync(requestContext, documentResponse, fileMetaData, ct)
                .ConfigureAwait(false);
            return new SingleFileResponse(movedRemoteFile);
        }

        private async Task<SingleFileResponse?> MoveAndRenameFileWithoutAttributesAsync(
            RequestContext requestContext,
            FileSystemId fileId,
            IFileMetaData fileMetaData,
            FileSystemName newName,
            IFileSystemId targetFolderId,
            CancellationToken ct)
        {
            // Sends an empty attribute array in place of caller attributes; the rest follows the
            // move path above.
            Document document = new Document(
                fileId.UniqueId.Value,
                newName.Value,
                Array.Empty<DocumentAttribute>());
            MoveDocumentRequest request = new MoveDocumentRequest(TrimForgeDmBDotPrefix(fileMetaData.ProjectId), targetFolderId.UniqueId.Value, document);
            var moveDocumentResponse = await HandleMoveDocumentsAsync(request).ConfigureAwait(false);
            DocumentResponse singleMoveResult = GetSingleMoveResult(moveDocumentResponse);
            var movedRemoteFile = await CreateRemoteFileForMovedResponseAsync(requestContext, singleMoveResult, fileMetaData, ct)
                .ConfigureAwait(false);
            return new SingleFileResponse(movedRemoteFile);
        }

        /// <summary>
        /// Zero results throw ExpectedException, and two or more make SingleOrDefault throw
        /// InvalidOperationException, so a move response must describe exactly one document.
        /// </summary>
        private static DocumentResponse GetSingleMoveResult(MoveDocumentResponse parsedResult) =>
            parsedResult.Results.SingleOrDefault()
            ?? throw new ExpectedException("Move operation did not return a result.");

        /// <summary>
        /// Can rename, move, or both. The current name is read from the server first, a patch is
        /// sent when the name changed, and a move is sent when the parent changed; when both run,
        /// the move result is the one returned. If neither applies, ExpectedException is thrown.
        /// </summary>
        public async Task<ISingleFolderResponse> MoveFolderToAsync(
            ExecutionContext executionContext, FileSystemId folderId,
            FileSystemName originalName, FileSystemName newName,
            IFileSystemId fromParentId, IFileSystemId targetParentId,
            CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);

            // Only the target parent is translated; fromParentId is used as given.
            if (IsCwSubscriptionRoot(targetParentId))
            {
                targetParentId = await TranslateCwRootToForgeDmIdAsync(targetParentId, ct).ConfigureAwait(false);
            }

            FileSystemName? fileSystemName = (await _forgeDm.GetFolderAsync(requestContext, folderId, ct).ConfigureAwait(false)).Name;
            RemoteFolder? newRemoteFolder = default;
            // The name counts as changed when FileSystemName equality fails or when the final path
            // segments differ ordinally; for example "Plans" against "plans" is a change by the
            // second test, whatever the first test decides.
            var localNamePath = Path.GetFileName(newName.Value);
            var remoteNamePath = Path.GetFileName(fileSystemName.Value);
            if (!fileSystemName.Equals(newName) || !string.Equals(localNamePath, remoteNamePath, StringComparison.Ordinal))
            {
                // The patch call also receives the target parent along with the new name.
                newRemoteFolder = await _forgeDm.PatchFolderAsync(requestContext, folderId, targetParentId, newName, ct).ConfigureAwait(false);
            }
            // The comparison uses the translated target, so a CW root target is compared in its
            // ForgeDM form against fromParentId.
            if (!fromParentId.HasSameIdentityAs(targetParentId))
            {
                newRemoteFolder = await _forgeDm.MoveFolderAsync(requestContext, folderId, targetParentId, ct).ConfigureAwait(false);
            }
            if (newRemoteFolder == default)
            {
                throw new ExpectedException("MoveFolderToAsync was called with no changes requested");
            }

            return new SingleFolderResponse(newRemoteFolder);
        }

        public Task DeleteFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            // Returns the client's task directly, so failures surface to the caller when it
            // awaits.
            return _forgeDm.DeleteFileAsync(context, fileId, ct);
        }

        public Task DeleteFolderAsync(ExecutionContext executionContext, FileSystemId folderId, CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            return _forgeDm.DeleteFolderAsync(context, folderId, ct);
        }

        /// <summary>
        /// Locking is a reservation of the item; the returned file carries whatever lock state the
        /// server reports after reserving.
        /// </summary>
        public async Task<SingleFileResponse> LockFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            RemoteFile fileResponse = await _forgeDm.ReserveItemAsync(context, fileId, ct).ConfigureAwait(false);
            return new SingleFileResponse(fileResponse);
        }

        public async Task<SingleFileResponse> UnlockFileAsync(
            ExecutionContext executionContext, FileSystemId fileId, bool allowAdminOverride, CancellationToken ct)
        {
            var requestContext = new RequestContext(_authenticator, executionContext);
            // The current lock state is read first because it decides whether an unreserve request
            // is sent at all.
            RemoteFile getFileResponse = await _forgeDm.GetFileAsync(requestContext, fileId, ct);
            // The unreserve call is made when the file is locked by the user or an admin override
            // is allowed; any other file without override is returned as-is with no request sent.
            if (getFileResponse.LockInformation.LockStatus == FileLockStatus.LockedByMe || allowAdminOverride)
            {
                RemoteFile unReserveItemResponse = await _forgeDm.UnReserveItemAsync(requestContext, fileId, ct).ConfigureAwait(false);
                return new SingleFileResponse(unReserveItemResponse);
            }

            return new SingleFileResponse(getFileResponse);
        }

        /// <summary>
        /// The last element of the hierarchy is treated as the subscription root, so the hierarchy
        /// must be non-empty or Last throws. The looper is built from the whole hierarchy and
        /// handed to the manager together with that root.
        /// </summary>
        public async Task CreateRemoteFileSystemSubscriberAsync(IEnumerable<FileSystemId> syncFolderHierarchy, string syncToken, bool isResubscribe, IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer? remotePermissionsConsumer)
        {
            FileSystemId subscriptionRoot = syncFolderHierarchy.Last();
            ISyncLooper syncLooper = _syncClientFactory.CreateSyncLooper(syncFolderHierarchy, syncToken, isResubscribe, subscriber, remotePermissionsConsumer);

            await _syncLooperManager.StartSyncLooperAsync(syncLooper, subscriptionRoot).ConfigureAwait(false);

            return;
        }

        /// <summary>
        /// The folder ID passed here should be the same root used when the looper was started.
        /// </summary>
        public Task CancelRemoteFileSystemSubscriberAsync(IFileSystemId syncFolderId) {

            return _syncLooperManager.StopSyncLooperAsync(syncFolderId);
        }

        /// <summary>
        /// Permanent IDs that resolve to nothing are missing from the dictionary rather than mapped
        /// to null.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, IFileSystemId>> GetItemIdsByPermanentIdsAsync(IEnumerable<string> permanentIds, CancellationToken ct) =>
            (await GetItemsByPermanentIdsAsync(permanentIds, ct).ConfigureAwait(false)).ToDictionary(kvp => kvp.Key, kvp => (IFileSystemId)kvp.Value.Id, StringComparer.Ordinal);

        /// <summary>
        /// Resolves IDs one at a time with one request each. Blank strings, unparseable IDs,
        /// unknown types and lookups that return null are skipped, and only unknown types are
        /// logged here. A permanent ID repeated in the input makes Dictionary.Add throw
        /// ArgumentException the second time it resolves.
        /// </summary>
        private async Task<IReadOnlyDictionary<string, IRemoteFileSystemItem>> GetItemsByPermanentIdsAsync(IEnumerable<string> permanentIds, CancellationToken ct)
        {
            var results = new Dictionary<string, IRemoteFileSystemItem>(StringComparer.Ordinal);

            foreach (string permanentId in permanentIds)
            {
                if (!string.IsNullOrEmpty(permanentId))
                {
                    // Input the parser cannot read yields no value and is skipped by the HasValue
                    // check below.
                    var parsedPermanentId = PermanentIdUtilities.ParsePermanentId(permanentId, _logger);

                    if (parsedPermanentId.HasValue)
                    {
                        (string type, JToken pid) = parsedPermanentId.Value;
                        switch (type)
                        {
                            // Only these two type strings are handled; any other type falls to the
                            // default branch and is logged as an error.
                            case "urn:pid:file:1":
                                RemoteFile? fileResult = await GetFileByPermanentIdAsync(pid, ct).ConfigureAwait(false);
                                if (fileResult != null)
                                {
                                    results.Add(permanentId, fileResult);
                                }

                                break;
                            case "urn:pid:folder:1":
                                RemoteFolder? folderResult = await GetFolderByPermanentIdAsync(pid, ct).ConfigureAwait(false);
                                if (folderResult != null)
                                {
                                    results.Add(permanentId, folderResult);
                                }

                                break;
                            default:
                                _logger.Log(
                                    LogType.Error,
                                    "Unsupported permanent ID type: {type}", type);
                                break;
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns null when the token fails deserialization or validation, or when the extra BIM
        /// ID check fails. After that, a missing account, project or file URN throws through
        /// GetNonNullOrThrow instead of returning null.
        /// </summary>
        private async Task<RemoteFile?> GetFileByPermanentIdAsync(JToken permanentId, CancellationToken ct)
        {
            FilePermanentId? filePermanentId = permanentId.DeserializeAndValidateFilePermanentId(_logger);

            if (filePermanentId == null)
            {
                return null;
            }
            if (!PermanentIdUtilities.ValidateBIMExtraIds(filePermanentId, _logger))
            {
                return null;
            }

            // No caller context exists on this path, so the request uses the empty execution
            // context.
            var context = new RequestContext(_authenticator, ExecutionContext.Empty);

            string accountId = filePermanentId.BimAccountId.GetNonNullOrThrow<string>(nameof(filePermanentId.BimAccountId), "GetFileByPermanentIdAsync");
            string projectId = filePermanentId.BimProjectId.GetNonNullOrThrow<string>(nameof(filePermanentId.BimProjectId), "GetFileByPermanentIdAsync");
            string fileUrn = filePermanentId.FileUrn!.GetNonNullOrThrow<string>(nameof(filePermanentId.FileUrn), "GetFileByPermanentIdAsync");

            // With the bridge enabled, the account is replaced by the ForgeDM hub for this
            // project; on a bridge miss the original value is kept and a warning is logged.
            accountId = TranslateCwHubToForgeDmHubIfEnabled(accountId, projectId);

            return await _forgeDm.GetFileAsync(context, accountId, projectId, fileUrn, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Mirrors GetFileByPermanentIdAsync for folders: null on failed validation, throws on a
        /// missing account, project or folder URN, and translates the hub the same way.
        /// </summary>
        private async Task<RemoteFolder?> GetFolderByPermanentIdAsync(JToken permanentId, CancellationToken ct)
        {
            FolderPermanentId? folderPermanentId = permanentId.DeserializeAndValidateFolderPermanentId(_logger);

            if (folderPermanentId == null)
            {
                return null;
            }
            if (!PermanentIdUtilities.ValidateBIMExtraIds(folderPermanentId, _logger))
            {
                return null;
            }

            var context = new RequestContext(_authenticator, ExecutionContext.Empty);

            string accountId = folderPermanentId.BimAccountId.GetNonNullOrThrow<string>(nameof(folderPermanentId.BimAccountId), "GetFolderByPermanentIdAsync");
            string projectId = folderPermanentId.BimProjectId.GetNonNullOrThrow<string>(nameof(folderPermanentId.BimProjectId), "GetFolderByPermanentIdAsync");
            string folderUrn = folderPermanentId.FolderUrn!.GetNonNullOrThrow<string>(nameof(folderPermanentId.FolderUrn), "GetFolderByPermanentIdAsync");

            accountId = TranslateCwHubToForgeDmHubIfEnabled(accountId, projectId);

            return await _forgeDm.GetFolderAsync(context, accountId, projectId, folderUrn, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the permanent ID string from the item's own metadata. Project and hub are taken
        /// without their b. prefix, and a blank value throws ArgumentOutOfRangeException; only
        /// Folder and File formats are accepted, anything else throws InvalidOperationException.
        /// </summary>
        public string GetPermanentIdForItem(FileSystemId itemId)
        {
            IMetaData metaData = MetaData.Deserialize(itemId.MetaData);

            string projectId = TrimForgeDmBDotPrefix(itemId.ExtractProjectId());
            if (string.IsNullOrEmpty(projectId))
            {
                throw new ArgumentOutOfRangeException(nameof(itemId));
            }

            string hubId = TrimForgeDmBDotPrefix(itemId.ExtractHubId());
            if (string.IsNullOrEmpty(hubId))
            {
                throw new ArgumentOutOfRangeException(nameof(itemId));
            }

            if (_formaProjectIdMapping.IsEnabled)
            {
                // The translated hub is trimmed again, so a bridge value such as "b.X" ends up as
                // "X", matching the untranslated path.
                hubId = TrimForgeDmBDotPrefix(TranslateCwHubToForgeDmHub(hubId, projectId));
            }

            PermanentIdWrapper permanentId;
            switch (metaData.Format)
            {
                case MetaDataFormat.Folder:
                    permanentId = CreatePermanentIdWrapperForFolder(itemId, hubId, projectId);
                    break;
                case MetaDataFormat.File:
                    permanentId = CreatePermanentIdWrapperForFile(itemId, hubId, projectId);
                    break;
                default:
                    throw new InvalidOperationException("Tried to get a Permanent ID for an unknown item type");
            }

            return PermanentIdUtilities.GeneratePermanentIdFromWrapper(permanentId);
        }

        /// <summary>
        /// The project ID gets its ForgeDM prefix ensured before the lookup, so callers may pass it
        /// with or without the prefix. On a miss this returns the very string instance it received;
        /// TranslateOutgoingPropertyValue relies on that to detect misses by reference.
        /// </summary>
        private string TranslateCwHubToForgeDmHub(string hubId, string projectId)
        {
            string forgeDmProjectId = UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(projectId);
            string? forgeDmHubId = _formaProjectIdMapping.TryGetForgeDmHubId(forgeDmProjectId);
            if (forgeDmHubId is { Length: > 0 })
            {
                return forgeDmHubId;
            }

            _logger.Log(LogType.Warning,
                "CW hub URN translation missed for project {ProjectId}: bridge entry missing or forgeDmHubId empty. " +
                "Returning hubId unchanged; downstream ForgeDM calls may fail to resolve if the original value was not a ForgeDM b.GUID.",
                forgeDmProjectId);
            return hubId;
        }

        private string TranslateCwHubToForgeDmHubIfEnabled(string hubId, string projectId)
        {
            if (!_formaProjectIdMapping.IsEnabled) return hubId;
            return TranslateCwHubToForgeDmHub(hubId, projectId);
        }

        /// <summary>
        /// Besides account, project and file URN, a file permanent ID records the version URN from
        /// the item's metadata as its created version.
        /// </summary>
        private static PermanentIdWrapper CreatePermanentIdWrapperForFile(FileSystemId itemId, string hubId, string projectId)
        {
            IFileMetaData fileMetaData = itemId.ToFileMetaData();

            var filePermanentId = new FilePermanentId
            {
                AccountId = hubId,
                CreatedVersionUrn = fileMetaData.VersionUrn,
                FileUrn = itemId.UniqueId.Value,
                ProjectId = projectId
            };

            var wrapper = new PermanentIdWrapper
            {
                Type = PermanentIdUtilities.FileType,
                PId = filePermanentId
            };

            return wrapper;
        }

        /// <summary>
        /// A folder permanent ID has no version part: only account, folder URN and project.
        /// </summary>
        private static PermanentIdWrapper CreatePermanentIdWrapperForFolder(FileSystemId itemId, string hubId, string projectId)
        {
            var folderPermanentId = new FolderPermanentId
            {
                AccountId = hubId,
                FolderUrn = itemId.UniqueId.Value,
                ProjectId = projectId
            };

            var wrapper = new PermanentIdWrapper
            {
                Type = PermanentIdUtilities.FolderType,
                PId = folderPermanentId
            };

            return wrapper;
        }

        /// <summary>
        /// The thumbnail is requested for the version URN stored in the ID's metadata, so it
        /// belongs to the version the ID was built from.
        /// </summary>
        public async Task<byte[]?> GetThumbnailAsync(FileSystemId fileSystemId, int size, CancellationToken cancellationToken)
        {
            Check.IsNotNull(fileSystemId, nameof(fileSystemId));
            IFileMetaData fileMetadata = fileSystemId.ToFileMetaData();
            string urn = fileMetadata.VersionUrn;
            return await _derivative.GetThumbnailAsync(urn, size, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns true when the root listing has at least one hub, false when it has none, and
        /// null on expected errors or cancellation; any other exception propagates.
        /// </summary>
        public async Task<bool?> IsEntitledAsync(ExecutionContext executionContext,
            CancellationToken ct)
        {
            GetChildrenResponse? response = null;
            try
            {
                response = await GetRootChildrenAsync(executionContext, ct).ConfigureAwait(false);
                return response.Items.Any();
            }
            catch (Exception e) when (e is IExpectedException || e is OperationCanceledException)
            {
                // Expected error
                _logger.Log(LogType.Warning, e, "Expected error or cancellation during IsEntitledAsync");
                return null;
            }
        }

        /// <summary>
        /// Requests a derivative translation for each item, one after another, passing null as the
        /// fourth argument. Each result, even a null one, is paired with its input ID and output
        /// path.
        /// </summary>
        public IEnumerable<TranslationResult> TranslateItems(IEnumerable<TranslationItem> items)
        {
            Check.IsNotNull(items, nameof(items));

            var results = new List<TranslationResult>();
            foreach (TranslationItem item in items)
            {
                IFileMetaData metaData = item.ItemID.ToFileMetaData();
                TranslateItemResult? result = _derivative.GetTranslateItem(metaData.VersionUrn, item.TranslationType, item.OutputPath, null, item.CustomParameters);

                results.Add(new TranslationResult(item.ItemID, item.OutputPath, result));
            }

            // The list is copied into an array, so callers receive a materialized result.
            return new List<TranslationResult>(results).ToArray();
        }

        public async Task<long> GetMaxFileSizeForUploadAsync()
        {
            return await _fileTransferClient.GetMaxFileSizeForUploadAsync();
        }

        /// <summary>
        /// Yields deferred batches of at most batchSize items; with five URNs and batchSize 2 it
        /// yields the first two, the next two, then the last one. Each round re-enumerates the
        /// source through the growing chain of Skip calls.
        /// </summary>
        private static IEnumerable<IEnumerable<string>> Split(IEnumerable<string> source, int batchSize)
        {
            while (source.Any())
            {
                yield return source.Take(batchSize);
                source = source.Skip(batchSize);
            }
        }

        async Task<string?> IRemoteFileSystem.GetViewOnlineUrlForItemAsync(
            IFileSystemObjectExtendedInformation extendedInformation,
            IFileSystemObjectExtendedInformation? parentFolderInformation,
            CancellationToken ct)
        {
            // For a file, the parent folder's information supplies the link; for a folder, its own
            // information does.
            IFileSystemObjectExtendedInformation? extendedFolderInformation = extendedInformation.IsFile ? parentFolderInformation : extendedInformation;
            if (extendedFolderInformation == null)
                return null;

            // The cached WebView property is tried first, and only when it is missing or empty is
            // the item fetched again by permanent ID.
            var webViewLinkValue = GetPropertyValue(extendedFolderInformation.Properties, "WebView");
            if (string.IsNullOrEmpty(webViewLinkValue))
            {
                IRemoteFileSystemItem? parentFolderRemoteItem = await TryGetItemByPermanentIdAsync(extendedFolderInformation, ct).ConfigureAwait(false);
                webViewLinkValue = (parentFolderRemoteItem != null) ? GetPropertyValue(parentFolderRemoteItem.Properties, "WebView") : null;
            }

            return webViewLinkValue;
        }

        /// <summary>
        /// Only ExpectedException is caught and logged; other failures still propagate. When the
        /// permanent ID resolves to nothing, FirstOrDefault on the empty dictionary yields a
        /// default pair whose Value is null.
        /// </summary>
        private async Task<IRemoteFileSystemItem?> TryGetItemByPermanentIdAsync(IFileSystemObjectExtendedInformation extendedFolderInformation, CancellationToken ct)
        {
            try
            {
                string? itemPermanentId = this.GetPermanentIdForItem(extendedFolderInformation.FileId);
                return (await GetItemsByPermanentIdsAsync(new string[] { itemPermanentId }, ct).ConfigureAwait(false)).FirstOrDefault().Value;
            }
            catch (ExpectedException ex)
            {
                _logger.Log(LogType.Error, ex, "Unable to retrieve Web URL for the File Item : {0}", extendedFolderInformation.Name);
                // This shouldn't throw any errors - this will just continue and not show the View Online option at the context menu in a File Explorer.
                return null;
            }
        }

        /// <summary>
        /// Size and hash come from object storage details for the StorageUrn in the file metadata,
        /// authorized with project scopes as in DownloadAsync.
        /// </summary>
        public async Task<CloudStorageFileDetails> GetCloudStorageFileDetailsAsync(ExecutionContext executionContext, FileSystemId fileSystemId, CancellationToken ct)
        {
            var context = new RequestContext(_authenticator, executionContext);
            IFileMetaData fileMetadata = fileSystemId.ToFileMetaData();

            OssObject ossObject = StorageClientHelpers.GetOssObject(new Uri(fileMetadata.StorageUrn));
            string projectScopes = await _scopesHelper.GetProjectScopesAsync(executionContext, fileSystemId, ct)
                .ConfigureAwait(false);
            IFileTransferClientObjectDetailsResult transferClientResult = await _fileTransferClient.GetObjectDetailsAsync(ossObject.Bucket, ossObject.Key, projectScopes, context.RequestId, ct);

            return new CloudStorageFileDetails(transferClientResult.FileSize, transferClientResult.Hash);
        }

        /// <inheritdoc />
        public async Task<ListItemPage> SearchListItemsAsync(
            string projectId, int attributeId, string? query, int offset, int limit,
            CancellationToken ct)
        {
            // The fourth argument of the client call is passed as null.
            var response = await _formaClient
                .SearchListItemsAsync(projectId, attributeId, query, null, offset, limit, ct)
                .ConfigureAwait(false);

            // A missing description becomes an empty string.
            var items = response.Results
                .Select(r => new ListItem(r.Value, r.Description ?? string.Empty))
                .ToArray();

            // Without a pagination block, the total falls back to the number of items on this
            // page; for example, seven results and no pagination give a total of 7.
            return new ListItemPage(items, response.Pagination?.TotalResults ?? items.Length);
        }

        /// <summary>
        /// Only the first naming standard assigned to the folder is used. The V2 path is tried
        /// first, and the V1 rule request runs only when it returns null.
        /// </summary>
        public async Task<NamingStandardRuleConfiguration> GetNamingStandardAsync(ExecutionContext executionContext,
            IFileSystemId folderId,
            IFolderNamingStandard folderNamingStandard,
            CancellationToken ct)
        {
            var projectId = TrimForgeDmBDotPrefix(folderId.ExtractProjectId());
            var namingStandardId = folderNamingStandard.NamingStandards.FirstOrDefault().Id;

            var result = await TryGetV2NamingStandardAsync(folderId, projectId, namingStandardId, ct).ConfigureAwait(false);
            if (result != null) return result;

            var request = new GetNamingStandardRuleRequest(projectId, namingStandardId);
            return await _formaClient.GetNamingStandardRuleAsync(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Null means use V1. V2 is built only when the feature flag is on, the bridge maps this
        /// ForgeDM project to a CW project, and the assembler recognizes the project's URL;
        /// expected errors from the project lookup or the build are logged and also fall back to
        /// V1.
        /// </summary>
        private async Task<NamingStandardRuleConfiguration?> TryGetV2NamingStandardAsync(
            IFileSystemId folderId, string projectId, string? namingStandardId, CancellationToken ct)
        {
            if (!_featureFlags.NamingStandardV2) return null;

            // The bridge lookup uses the untrimmed project ID, while the trimmed projectId
            // parameter is what goes to the assembler.
            string forgeDmProjectId = folderId.ExtractProjectId();
            string? cwProjectId = _formaProjectIdMapping.TryGetCwProjectId(forgeDmProjectId);
            if (cwProjectId == null)
            {
                _logger.Log(LogType.Debug, null, null, null,
                    "NamingStandardV2 enabled but no CW project mapping found for {0}; using V1", forgeDmProjectId);
                return null;
            }

            try
            {
                IProject project = await _projectManager.GetProjectAsync(new ProjectId(cwProjectId)).ConfigureAwait(false);
                if (_namingStandardV2Assembler.IsAccProject(project.Url?.ToString()))
                {
                    return await _namingStandardV2Assembler.BuildAsync(projectId, namingStandardId, ct).ConfigureAwait(false);
                }
            }
            catch (Exception ex) when (ex is IExpectedException)
            {
                _logger.Log(LogType.Warning, ex, "Failed to resolve project type for CW project {0}; falling back to V1 naming standard", cwProjectId);
            }

            return null;
        }

        /// <summary>
        /// Fetches folders in batches and maps each returned folder URN to its naming standards; a
        /// folder with none gets an empty standard. A URN returned twice makes Dictionary.Add
        /// throw.
        /// </summary>
        public async Task<IDictionary<string, IFolderNamingStandard>> GetNamingStandardsAsync(ExecutionContext executionContext, IFileSystemId folderId, IEnumerable<string> urns,
          int batchSize, CancellationToken ct)
        {
            string projectId = TrimForgeDmBDotPrefix(folderId.ExtractProjectId());

            // The dictionary is sized from the input count, so urns is enumerated here and again
            // inside Split.
            Dictionary<string, IFolderNamingStandard> results = new Dictionary<string, IFolderNamingStandard>(urns.Count());

            foreach (var urnsBatch in Split(urns, batchSize))
            {
                var request = new GetFoldersRequest(projectId, urnsBatch);
                var folderResults = await _formaClient.GetFoldersByUrnsAsync<Melvitia.RemoteFileSystem.Forma.FileSync.Models.FolderResponse>(request).ConfigureAwait(false);

                foreach (var folder in folderResults.results)
                {
                    var folderNamingStandard = new FolderNamingStandard(folder.NamingStandards ?? Array.Empty<NamingStandard>());
                    results.Add(folder.Urn, folderNamingStandard);
                }
            }

            return results;
        }

        public async Task<IEnumerable<NameBlockRule>> GetFolderAttributeDefinitionsAsync(ExecutionContext executionContext, IFileSystemId folderId, CancellationToken ct)
        {
            // Cancellation is checked only once, before the remote calls.
            ct.ThrowIfCancellationRequested();

            string projectId = TrimForgeDmBDotPrefix(folderId.ExtractProjectId());

            // Always fetch fresh folder attributes - never use cache
            var folderAttributes = await _formaClient.GetFolderAttributesAsync(projectId, folderId.UniqueId.Value).ConfigureAwait(false);

            if (!folderAttributes.Any())
            {
                return Array.Empty<NameBlockRule>();
            }

            // An existing read-only list is reused as is, so the attributes are not enumerated a
            // second time.
            var folderAttributesReadOnlyCollection = folderAttributes as IReadOnlyList<FolderCustomAttributeDefinition> ?? folderAttributes.ToList();

            // Each attribute becomes a rule request carrying its ID and the inverse of its
            // Required flag.
            var ruleRequests = folderAttributesReadOnlyCollection.Select(a => new NameBlockRuleRequest(a.Id, !a.Required)).ToArray();

            var result = await _ruleAssembler.AssembleAsync(projectId, ruleRequests, folderAttributesReadOnlyCollection, ct).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Returns the property's value as text, or null when the key is absent or its entry is
        /// null.
        /// </summary>
        private static string GetPropertyValue(IReadOnlyDictionary<string, IFileSystemPropertyValue> properties, string propertyName)
        {
            properties.TryGetValue(propertyName, out IFileSystemPropertyValue? webViewProperty);

            string? webViewLinkValue = null;
            if (webViewProperty != null)
            {
                webViewLinkValue = webViewProperty.Value.ToString();
            }

            return webViewLinkValue;
        }

        /// <summary>
        /// Only IDs that start with the CW workspace prefix are translated, and only while the
        /// bridge is enabled. A miss logs a warning and returns the untranslated ID; IDs already on
        /// the ForgeDM side pass through unchanged.
        /// </summary>
        public ProjectId GetProjectIdForItem(IFileSystemId itemId)
        {
            string projectId = itemId.ExtractProjectId();

            if (_formaProjectIdMapping.IsEnabled && LooksLikeCwProjectUrn(projectId))
            {
                string? forgeDmProjectId = _formaProjectIdMapping.TryGetForgeDmProjectId(projectId);
                if (forgeDmProjectId is { Length: > 0 })
                {
                    return new ProjectId(forgeDmProjectId);
                }

                _logger.Log(LogType.Warning,
                    "CW project URN translation missed for project {ProjectId}: bridge entry missing or forgeDmProjectId empty. " +
                    "Subscription matching will fail for items in this project.",
                    projectId);
            }

            return new ProjectId(projectId);
        }

        /// <summary>
        /// Ordinal prefix test, so a prefix that differs in case is not treated as a CW project
        /// URN.
        /// </summary>
        private static bool LooksLikeCwProjectUrn(string value) =>
            value.StartsWith("urn:jalranix.workspace:", StringComparison.Ordinal);

        /// <summary>
        /// All IDs are assumed to belong to the first ID's project. Empty input makes First throw,
        /// and the first ID must carry file metadata or GetFileMetaData throws.
        /// </summary>
        public async Task<bool> ProcessFileViewablesAsync(IEnumerable<FileSystemId> fileSystemIds, int processViewableApiBatchSize, CancellationToken ct)
        {
            string projectId = GetProjectId(fileSystemIds.First());
            if (string.IsNullOrEmpty(projectId))
            {
                _logger.Log(LogType.Warning,
                    "{'error'},  {'Reason'}",
                    Resources.ProcessViewableErrorMsg,
                    "Project ID is empty"
                    );
                return false;
            }

            // IDs with an empty version URN are dropped, so the batches may hold fewer entries
            // than the input.
            List<string> fileVersionUrnList = GetfileVersionUrns(fileSystemIds);
            if (!fileVersionUrnList.Any())
            {
                _logger.Log(LogType.Warning,
                    "{'error'},  {'Reason'} ",
                    Resources.ProcessViewableErrorMsg,
                    "File version URN list is empty"
                    );
                return false;
            }

            bool finalResult = true;
            // Version URNs are sent in batches; with five URNs and a batch size of 2, requests
            // start at indexes 0, 2 and 4.
            for (int i = 0; i < fileVersionUrnList.Count; i += processViewableApiBatchSize)
            {
                var fileVersionUrnBatch = fileVersionUrnList.Skip(i).Take(processViewableApiBatchSize);

                try
                {
                    var request = new ProcessViewableRequest(projectId, fileVersionUrnBatch);
                    bool batchResult = await _formaClient.ProcessFileViewablesAsync(request).ConfigureAwait(false);

                    // Once any batch reports false, the overall result stays false, but later
                    // batches are still sent.
                    finalResult &= batchResult;
                }
                catch (Exception e) when (e is IExpectedException)
                {
                    _logger.Log(LogType.Error, e, "{ErrorMessage} for batch starting at index {BatchIndex}",
                        Resources.ProcessViewableErrorMsg, i);
                    finalResult = false;
                }
            }

            // The final log is verbose on success and a warning when any batch failed.
            _logger.Log(finalResult ? LogType.Verbose : LogType.Warning,
                finalResult ? Resources.ProcessViewableSuccessMsg : Resources.ProcessViewableErrorMsg);
            return finalResult;
        }

        /// <summary>
        /// Asking for a single standard is enough to tell whether any exist; a null response counts
        /// as none.
        /// </summary>
        public async Task<bool> HasNamingStandardAsync(IFileSystemId folderId)
        {
            var request = new GetProjectNamingStandardsRequest(TrimForgeDmBDotPrefix(folderId.ExtractProjectId()), 1, 0); // must explicitly pass in 1 for 'limit' due to FormaClient setting default values
            IEnumerable<NamingStandardRuleConfiguration> namingStandards = await _formaClient.GetProjectNamingStandardsAsync(request).ConfigureAwait(false);
            return namingStandards != null && namingStandards.Any();
        }

        /// <summary>
        /// Every requested ID appears in the result, defaulting to an empty list. Only file IDs
        /// with a version URN are queried, in one batch request, and returned documents are matched
        /// back by comparing the document URN to the file's unique ID ordinally.
        /// </summary>
        public async Task<IReadOnlyDictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>> GetFileAttributeValuesAsync(
            ExecutionContext executionContext,
            IFileSystemId parentFolderId,
            IEnumerable<IFileSystemId> fileIds,
            CancellationToken ct)
        {
            Check.IsNotNull(parentFolderId, nameof(parentFolderId));
            Check.IsNotNull(fileIds, nameof(fileIds));

            string projectId = TrimForgeDmBDotPrefix(parentFolderId.ExtractProjectId());
            if (string.IsNullOrEmpty(projectId))
                throw new ArgumentException("Parent folder must belong to a project.", nameof(parentFolderId));

            var requested = fileIds.ToList();
            // Empty input returns an empty dictionary without a request.
            if (requested.Count == 0)
                return new Dictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>();

            var fileEntries = new List<(IFileSystemId FileId, string VersionUrn)>();
            foreach (var fileId in requested)
            {
                var metaData = MetaData.Deserialize(fileId.MetaData);
                if (metaData.Format != MetaDataFormat.File) continue;

                var decoded = metaData.DeserializeFileData();
                if (!string.IsNullOrEmpty(decoded.VersionUrn))
                    fileEntries.Add((fileId, decoded.VersionUrn));
            }

            // When no requested ID is a file with a version URN, every ID maps to an empty list;
            // duplicate IDs make ToDictionary throw here.
            if (fileEntries.Count == 0)
                return requested.ToDictionary(id => id, _ => (IReadOnlyList<FileCustomAttribute>)Array.Empty<FileCustomAttribute>());

            var versionUrns = fileEntries.Select(x => x.VersionUrn).ToList();
            var request = new BatchGetDocumentsRequest(projectId, versionUrns);
            var response = await _formaClient.BatchGetDocumentsAsync(request).ConfigureAwait(false);

            var result = new Dictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>();

            // Indexer assignment, unlike ToDictionary above, tolerates duplicate IDs in the input.
            foreach (var id in requested)
                result[id] = Array.Empty<FileCustomAttribute>();

            foreach (var doc in response.Results)
            {
                // A document without an included version or custom attributes yields an empty
                // list.
                var attrs = doc.IncludedVersion?.CustomAttributes
                    ?.Select(ca => new FileCustomAttribute(ca.Id, ca.Name, ca.Value))
                    .ToList() ?? new List<FileCustomAttribute>();

                // When nothing matches, the default tuple has a null FileId, which the check below
                // filters out; documents matching no requested file are ignored, and when two
                // entries share a unique ID only the first receives the attributes.
                var match = fileEntries.FirstOrDefault(x => string.Equals(x.FileId.UniqueId.Value, doc.Urn, StringComparison.Ordinal));
                if (match.FileId != null)
                    result[match.FileId] = attrs;
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<IDictionary<string, string>> GetDataExplorerPropertiesAsync(FileSystemId fileSystemId, CancellationToken cancellationToken)
        {
            // Non-file IDs return this empty dictionary without any request.
            var emptyResult = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            IMetaData metaData = MetaData.Deserialize(fileSystemId.MetaData);
            if (metaData.Format != MetaDataFormat.File) return emptyResult;
            var requestContext = new RequestContext(_authenticator, ExecutionContext.Empty);

            // The raw call returns both the item model and the JSON:API document, which is read
            // for fields the item model does not expose.
            var getItemResponse = await _forgeDm.GetRawFileAsync(requestContext, fileSystemId, cancellationToken).ConfigureAwait(false);
            Item item = getItemResponse.Item;
            ApiDocument? document = getItemResponse.Document;
            string? description = string.Empty;
            // The description is read from extension.data.description of the first resource's
            // attributes, and stays empty when any part of that path is missing.
            if (document?.Resources?.FirstOrDefault()?.Attributes is JObject attributes)
            {
                JToken? extensionData = attributes["extension"]?["data"]?["description"];
                if (extensionData != null)
                {
                    description = extensionData.ToString();
                }
            }

            var fileVersion = item.TipVersion as Bim360FileVersion;
            // The revision display label is preferred when the tip version is a Bim360FileVersion
            // that has one; otherwise the plain version number is used.
            int? fileVersionLabel = fileVersion?.RevisionDisplayLabel ?? item.TipVersion.VersionNumber;
            var attributesContainer = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { Resources.PropertyDisplayName_Description, description ?? string.Empty },
                { Resources.PropertyDisplayName_VersionLabel, RemoteObjectFactory.VersionValue(fileVersionLabel).DisplayValue ?? string.Empty },
                { Resources.PropertyDisplayName_FileSize, RemoteObjectFactory.FileSizeValue(item.TipVersion.StorageSize).DisplayValue ?? string.Empty },
            };

            // Times are converted to local time and formatted with the current culture's long date
            // and long time patterns.
            var createdTimeLocal = item.CreateTime.UtcDateTime.ToLocalTime();
            attributesContainer.Add(Resources.PropertyDisplayName_CloudCreatedAt, $"{createdTimeLocal.ToLongDateString()} {createdTimeLocal.ToLongTimeString()}");

            var lastModifiedTimeLocal = item.LastModifiedTime.UtcDateTime.ToLocalTime();
            attributesContainer.Add(Resources.PropertyDisplayName_CloudLastModifiedAt, $"{lastModifiedTimeLocal.ToLongDateString()} {lastModifiedTimeLocal.ToLongTimeString()}");

            attributesContainer.Add(Resources.PropertyDisplayName_LastModifiedBy, item.TipVersion.CreateUserName ?? string.Empty);

            // Non-Bim360 tip versions and unrecognized status values both leave N/A.
            string conformingStatus = "N/A";
            if (item.TipVersion is Bim360FileVersion tipVersion)
            {
                switch (tipVersion.ConformingStatus)
                {
                    case "NONE":
                        conformingStatus = "N/A";
                        break;
                    case "CONFORMING":
                        conformingStatus = Resources.PropertyValue_Compliant;
                        break;
                    case "NON_CONFORMING":
                        conformingStatus = Resources.PropertyValue_NonCompliant;
                        break;
                    default:
                        break;
                }
            }
            attributesContainer.Add(Resources.PropertyDisplayName_ConformingStatus, conformingStatus);

            attributesContainer.Add(Resources.PropertyDisplayName_LockStatus, item.Reserved ? Resources.PropertyValue_Locked : Resources.PropertyValue_NotLocked);
            // The reserving user's name is shown only while the item is reserved.
            string lockedBy = item.Reserved ? item.ReservedUserName : string.Empty;
            attributesContainer.Add(Resources.PropertyDisplayName_LockedBy, lockedBy);
            // This extra entry exists only for names ending in .rvt, compared case-insensitively;
            // its value is true only when the first included resource has an extension type ending
            // in :C4RModel and a modelType of multiuser.
            if (new System.IO.FileInfo(item.TipVersion.Name).Extension.Equals(".rvt", StringComparison.OrdinalIgnoreCase))
            {
                bool isModelSparkFile = false;
                JObject? dataObject = document?.Included?.FirstOrDefault()?.Attributes;
                if (dataObject != null)
                {
                    bool isCwsRvt = dataObject["extension"]?["type"]?.ToString()?.EndsWith(":C4RModel", StringComparison.OrdinalIgnoreCase) == true;
                    bool isModelSparkType = dataObject["extension"]?["data"]?["modelType"]?.ToString()?.Equals("multiuser", StringComparison.OrdinalIgnoreCase) == true;
                    isModelSparkFile = isCwsRvt && isModelSparkType;
                }
                attributesContainer.Add(Resources.PropertyDisplayName_RevitCWS, isModelSparkFile ? bool.TrueString : bool.FalseString);
            }
            return attributesContainer;
        }

        private static string GetProjectId(FileSystemId fileSystemId)
        {
            // Throws through GetFileMetaData when the ID is not a file.
            return GetFileMetaData(fileSystemId).ProjectId;
        }

        /// <summary>
        /// Keeps input order and skips IDs whose version URN is empty; every ID must still be a
        /// file, or GetFileMetaData throws.
        /// </summary>
        private static List<string> GetfileVersionUrns(IEnumerable<FileSystemId> fileSystemIds)
        {
            var urns = new List<string>();
            foreach (var id in fileSystemIds)
            {
                string fileVersionUrn = GetFileVersionUrn(id);
                if (!string.IsNullOrEmpty(fileVersionUrn))
                    urns.Add(fileVersionUrn);
            }
            return urns;
        }

        private static string GetFileVersionUrn(FileSystemId fileSystemId)
        {
            return GetFileMetaData(fileSystemId).VersionUrn;
        }

        /// <summary>
        /// Hub and project come from the old metadata. The parent folder prefers the response, then
        /// the old metadata, then empty, while storage URN, name and tip version come only from the
        /// response and default to empty. The file is then fetched by the new ID, so the returned
        /// RemoteFile reflects the server rather than the response.
        /// </summary>
        private async Task<RemoteFile> CreateRemoteFileForMovedResponseAsync(RequestContext requestContext, DocumentResponse documentResponse, IFileMetaData fileMetaData, CancellationToken ct)
        {
            if (documentResponse == null)
            {
                throw new ExpectedException("Move or rename document response did not contain a document result.");
            }

            var metaData = MetaData.CreateFileMetaData(
                fileMetaData.HubId,
                fileMetaData.ProjectId,
                documentResponse.ParentFolderUrn ?? fileMetaData.ParentFolderUrn ?? string.Empty,
                documentResponse.IncludedVersion?.StorageUrn ?? string.Empty,
                documentResponse.Name ?? string.Empty,
                documentResponse.TipVersionUrn ?? string.Empty);

            var newFileId = new FileSystemId(new SyncObjectId(documentResponse.Urn), metaData);
            var movedRemoteFile = await _forgeDm.GetFileAsync(requestContext, newFileId, ct).ConfigureAwait(false);
            return movedRemoteFile;
        }

        /// <summary>
        /// Only the first error is logged and turned into an ExpectedException combining its code,
        /// title and detail; any further errors in the response are not reported.
        /// </summary>
        private async Task<MoveDocumentResponse> HandleMoveDocumentsAsync(MoveDocumentRequest request)
        {
            var moveDocumentResponse = await _formaClient.MoveDocumentsAsync(request).ConfigureAwait(false);

            if (moveDocumentResponse.Errors.Any())
            {
                var error = moveDocumentResponse.Errors.First();

                _logger.Log(LogType.Error,
                    "{'error'}, {'Reason'}",
                    error.Title,
                    error.Detail
                    );

                throw new ExpectedException(error.Code + " " + Environment.NewLine + " " + error.Title + " " + Environment.NewLine + " " + error.Detail + "  ");
            }

            return moveDocumentResponse;
        }

        private async Task<DocumentResponse> HandleRenameDocumentWithAttributesAsync(RenameDocumentWithAttributesRequest request)
            => await _formaClient.RenameDocumentWithAttributesAsync(request).ConfigureAwait(false);

        /// <summary>
        /// An empty result is returned as a fresh empty array. Any failure is logged with the
        /// file's unique ID and rethrown with throw, which preserves the original stack trace.
        /// </summary>
        public async Task<IEnumerable<IReferencedRemoteFile>> GetReferencedItemsAsync(IFileSystemId fileId, CancellationToken ct)
        {
            Check.IsNotNull(fileId, nameof(fileId));

            try
            {
                var context = new RequestContext(_authenticator, ExecutionContext.Empty);
                IReadOnlyList<IReferencedRemoteFile> referencedFiles = await _forgeDm.GetReferencedItemsAsync(context, fileId, _logger, ct).ConfigureAwait(false);

                if (!referencedFiles.Any())
                {
                    _logger.Log(LogType.Verbose, "No references found for file {0}", fileId.UniqueId.Value);
                    return Array.Empty<IReferencedRemoteFile>();
                }

                _logger.Log(LogType.Verbose, "Found {0} references for file {1}", referencedFiles.Count, fileId.UniqueId.Value);
                return referencedFiles;
            }
            catch (Exception ex)
            {
                _logger.Log(LogType.Error, ex, "Failed to get referenced items for file {0}", fileId.UniqueId.Value);
                throw;
            }
        }

        /// <summary>
        /// Always completes with null, so no item is ever resolved from data here.
        /// </summary>
        public Task<FileSystemId?> GetItemFromDataAsync(string data, CancellationToken cancellationToken) => Task.FromResult<FileSystemId?>(null);

        /// <summary>
        /// With the bridge enabled, the unified metadata's project ID is compared with the CW
        /// workspace ID. Otherwise the ForgeDM project ID without b. is compared case-insensitively
        /// with SourceId, and a null SourceId never matches.
        /// </summary>
        public bool IsProjectMatch(ICommonWorkspaceProjectInfo projectInfo, IFileSystemId projectFileSystemId)
        {
            if (_formaProjectIdMapping.IsEnabled)
            {
                var decoded = UnifiedMetaDataHelper.DeserializeUnifiedMetaData(projectFileSystemId.MetaData);
                return projectInfo.CommonWorkspaceId == new ProjectId(decoded.ProjectId);
            }

            if (projectInfo.SourceId == null) return false;
            return TrimForgeDmBDotPrefix(GetProjectMetaData(projectFileSystemId).ProjectId)
                .Equals(projectInfo.SourceId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Same split as IsProjectMatch: the unified hub ID is compared case-insensitively with the
        /// CW workspace ID when the bridge is on; otherwise the trimmed ForgeDM hub ID is compared
        /// with SourceId.
        /// </summary>
        public bool IsProjectInHub(ICommonWorkspaceHubInfo hubInfo, IFileSystemId projectFileSystemId)
        {
            if (_formaProjectIdMapping.IsEnabled)
            {
                var decoded = UnifiedMetaDataHelper.DeserializeUnifiedMetaData(projectFileSystemId.MetaData);
                return decoded.HubId.Equals(hubInfo.CommonWorkspaceId, StringComparison.OrdinalIgnoreCase);
            }

            if (hubInfo.SourceId == null) return false;
            return TrimForgeDmBDotPrefix(GetProjectMetaData(projectFileSystemId).HubId)
                .Equals(hubInfo.SourceId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// There is no bridge branch here: the hub ID's unique part, without b., is always compared
        /// with SourceId, and a null SourceId never matches.
        /// </summary>
        public bool IsHubMatch(ICommonWorkspaceHubInfo hubInfo, IFileSystemId hubFileSystemId)
        {
            if (hubInfo.SourceId == null) return false;
            return TrimForgeDmBDotPrefix(hubFileSystemId.UniqueId.Value)
                .Equals(hubInfo.SourceId, StringComparison.OrdinalIgnoreCase);
        }

        // Forge DM APIs require ID sans the "b." prefix, but CW is expecting the prefix.
        private static string TrimForgeDmBDotPrefix(string s) => s.StartsWith("b.") ? s.Substring(2) : s;

        private static IProjectMetaData GetProjectMetaData(IFileSystemId projectFileSystemId)
        {
            // Assumes the ID carries project metadata; the deserialize helpers decide what happens
            // otherwise.
            return MetaData.Deserialize(projectFileSystemId.MetaData).DeserializeProjectData();
        }

        public string GetAppHandlerUri(IFileSystemId fileId, IFileSystemId hubId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Finds the root folder ID for a newly subscribed project, registers its IDs in the bridge
        /// table, and returns the root folder ID together with the unified metadata string built
        /// from it.
        /// </summary>
        public async Task<(string, string)> ResolveSubscriptionMetaDataAsync(
            CommonWorkspaceProjectProvider.CWHubInfo hub,
            CommonWorkspaceProjectProvider.CWProjectInfo project,
            CancellationToken ct)
        {
            _logger.Log(LogType.Debug, "ResolveSubscriptionMetaDataAsync: projectId={ProjectId}", project.ProjectId);

            string rootFolderId = string.Empty;

            // The L2FS provider is consulted only when both CollectionId and FileSystemId are
            // non-empty.
            if (project.CollectionId is { Length: > 0 } && project.FileSystemId is { Length: > 0 })
            {
                try
                {
                    _logger.Log(LogType.Debug,
                        "Calling L2FS TryGetRootFolderIdAsync: collectionId={CollectionId}, fileSystemId={FileSystemId}",
                        project.CollectionId, project.FileSystemId);

                    var l2fsRootFolderId = await _projectRootFolderProvider.TryGetRootFolderIdAsync(
                        project.CollectionId,
                        project.FileSystemId,
                        ct).ConfigureAwait(false);

                    if (l2fsRootFolderId is { Length: > 0 })
                    {
                        rootFolderId = l2fsRootFolderId;
                        _logger.Log(LogType.Debug, "L2FS resolved rootFolderId={RootFolderId}", rootFolderId);
                    }
                    else
                    {
                        _logger.Log(LogType.Debug,
                            "L2FS returned empty for project {ProjectId}; will fall back to RootFolderId",
                            project.ProjectId);
                    }
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    _logger.Log(LogType.Warning, ex,
                        "Failed to retrieve rootFolderId from L2FS for Forma project {ProjectId}; falling back to RootFolderId.",
                        project.ProjectId);
                }
            }

            if (rootFolderId.Length == 0)
            {
                // Fallback used when L2FS was skipped, failed or returned empty: RootFolderId with
                // the ForgeDM prefix ensured, or the bare prefix result of an empty string when
                // RootFolderId is null.
                rootFolderId = UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(project.RootFolderId ?? string.Empty);
            }

            // A blank HubSourceId leaves the hub ID empty in the bridge entry, which later makes
            // hub lookups for this project miss.
            string forgeDmHubId = hub.HubSourceId is { Length: > 0 }
                ? UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(hub.HubSourceId)
                : string.Empty;

            // The ForgeDM project ID stored in the bridge comes from project.RootFolderId, not
            // from the L2FS result.
            string forgeDmProjectId = UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(project.RootFolderId ?? string.Empty);
            _logger.Log(LogType.Debug,
                "Bridge table AddOrUpdate: cwProjectId={CwProjectId}, forgeDmProjectId={ForgeDmProjectId}, forgeDmHubId={ForgeDmHubId}",
                project.ProjectId, forgeDmProjectId, forgeDmHubId);
            // This entry feeds the later bridge lookups in IsCwSubscriptionRoot,
            // TranslateCwRootToForgeDmIdAsync, GetProjectIdForItem and
            // TryGetV2NamingStandardAsync.
            _formaProjectIdMapping.AddOrUpdate(project.ProjectId, forgeDmProjectId, forgeDmHubId);

            string metaData = UnifiedMetaDataHelper.BuildUnifiedMetaData(project, rootFolderId);

            _logger.Log(LogType.Debug,
                "Unified metadata built: hubId={HubId}, projectId={ProjectId}, rootFolderUrn={RootFolderUrn}",
                project.HubId, project.ProjectId, rootFolderId);
            // The full metadata is logged only at verbose level, while the debug line above
            // carries just its key IDs.
            _logger.Log(LogType.Verbose, "Full metadata: {MetaData}", metaData);

            return (rootFolderId, metaData);
        }

        public IFileSystemPropertyValue TranslateOutgoingPropertyValue(
            string propertyDefinitionId,
            IFileSystemPropertyValue value,
            IReadOnlyDictionary<string, IFileSystemPropertyValue> contextProperties)
        {
            // ForgeHubId carries CW's Autodesk-issued hub URN (urn:jalranix.ace:Container.{guid}),
            // but FORMA deep-links need ForgeDM's b.{guid} hub id. Only translate when ForgeProjectId is
            // available so we can resolve the Forma hub id through the bridge table.
            if (_formaProjectIdMapping.IsEnabled
                && string.Equals(propertyDefinitionId, "ForgeHubId", StringComparison.Ordinal)
                && value.Value is string cwHubUrn
                && cwHubUrn.StartsWith("urn:jalranix.ace:", StringComparison.Ordinal)
                && contextProperties.TryGetValue("ForgeProjectId", out var forgeProjectIdValue)
                && forgeProjectIdValue.Value is string forgeProjectIdString
                && !string.IsNullOrEmpty(forgeProjectIdString))
            {
                // ForgeProjectId supplies the project used for the bridge lookup.
                string forgeDmHubId = TranslateCwHubToForgeDmHub(cwHubUrn, forgeProjectIdString);
                // A reference comparison detects a miss, since the translator hands back its input
                // instance in that case; a hit replaces Value with the ForgeDM hub ID and keeps
                // the original DisplayValue.
                if (!ReferenceEquals(forgeDmHubId, cwHubUrn))
                {
                    return new FileSystemPropertyValue(forgeDmHubId, value.DisplayValue);
                }
            }
            else if (_formaProjectIdMapping.IsEnabled
                && string.Equals(propertyDefinitionId, "ForgeHubId", StringComparison.Ordinal)
                && value.Value is string hubUrnMissingProjectId
                && hubUrnMissingProjectId.StartsWith("urn:jalranix.ace:", StringComparison.Ordinal))
            {
                // Reached when the value is a CW hub URN but ForgeProjectId is absent, not a
                // string or empty; the value is logged and returned unchanged.
                _logger.Log(LogType.Warning,
                    "CW hub URN translation skipped: ForgeProjectId is missing or empty in the item's property bag, cannot resolve {HubValue} through the bridge.",
                    hubUrnMissingProjectId);
            }

            // Every other property, and every translation miss, returns the original value object
            // untouched.
            return value;
        }
    }
}
