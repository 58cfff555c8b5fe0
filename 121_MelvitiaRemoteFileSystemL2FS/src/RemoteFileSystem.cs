/*
 * Presents one remote file system to its callers by forwarding almost every operation to a
 * separate injected implementation object, one per operation. Descriptive properties are read
 * straight from the injected settings. Most forwarding methods first build a request-id builder
 * from the caller's execution context, or an empty one, plus the settings' analytics id, and pass
 * it down with the cancellation token. The class keeps no mutable state of its own. Project and
 * hub matching decode the metadata carried on a file-system id. Subscription setup asks a
 * root-folder provider for the project's root folder and falls back to the project's own value
 * when that lookup fails or returns nothing.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;
using CommonWorkspaceProjectProvider = Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

namespace Melvitia.RemoteFileSystem.L2FS
{
    // Coverage tools skip this class; the behaviour lives in the injected implementations and
    // providers it forwards to.
    [ExcludeFromCodeCoverage]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0602:Delegate on struct instance caused a boxing allocation", Justification = "We need to investigate and profile boxing allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0101:Array allocation for params parameter", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0603:Delegate allocation from a method group", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0502:Explicit new reference type allocation", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0301:Closure Allocation Source", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0502:Explicit new reference type allocation", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "HAA0603:Delegate allocation from a method group", Justification = "We need to investigate and profile allocations and confirm whether they impact performance based on frequency.")]
    internal sealed class RemoteFileSystem : IRemoteFileSystem
    {
        // Supplies every descriptive property, plus the hub filter value and the analytics id that
        // the forwarding methods read on each call.
        private readonly IRemoteFileSystemSettings settings;
        // Used only by ResolveRootFolderIdAsync, as the first source for a project's root folder
        // id.
        private readonly IProjectRootFolderProvider projectRootFolderProvider;
        // Used only in the subscription-metadata path, to record which root-folder source won and
        // why.
        private readonly ILogger logger;
        private readonly IIsEntitledImplementation isEntitledImpl;
        private readonly IGetChildrenImplementation getChildrenImpl;
        private readonly IUpdateFileImplementation updateFileImpl;
        private readonly IDownloadFileImplementation downloadFileImpl;
        private readonly IMoveOrRenameFileImplementation moveOrRenameFileImpl;
        private readonly IMoveOrRenameFolderImplementation moveOrRenameFolderImpl;
        private readonly IDeleteFileImplementation deleteFileImpl;
        private readonly IDeleteFolderImplementation deleteFolderImpl;
        private readonly ICreateFileImplementation createFileImpl;
        private readonly ICreateFolderImplementation createFolderImpl;
        private readonly IRemoteFileSystemSubscriberImpl remoteFileSystemSubscriberImpl;
        private readonly IGetFileImplementation getFileImpl;
        private readonly IGetFolderImplementation getFolderImpl;
        private readonly IGetViewOnlineUrlImplementation getViewOnlineUrlImpl;
        private readonly IGetThumbnailImplementation getThumbnailImpl;
        private readonly IGetCloudStorageFileDetailsImplementation getCloudStorageFileDetailsImpl;
        private readonly IGetFusionDesignUriImplementation getFusionDesignUriImpl;
        // Creates a fresh request-id builder per call, so nothing from one request's builder
        // carries into another.
        private readonly IRequestIdBuilderFactory requestIdBuilderFactory;
        private readonly IGetReferencedItemsImplementation getReferencedItemsImpl;
        private readonly IGetDataExplorerPropertiesImplementation getDataExplorerPropertiesImpl;
        private readonly IPermanentIdsImplementation permanentIdsImpl;
        private readonly ITranslateItemsImplementation translateItemsImpl;
        private readonly IGetProjectIdImplementation getProjectIdImpl;
        private readonly IGetItemFromDataImplementation getItemFromDataImpl;

        // Every dependency is required. The checks run in body order rather than parameter order,
        // so settings, projectRootFolderProvider and logger are reported first when several
        // arguments are null.
        public RemoteFileSystem(IRemoteFileSystemSettings settings,
                                IIsEntitledImplementation isEntitledImpl,
                                IGetChildrenImplementation getChildrenImpl,
                                IUpdateFileImplementation updateFileImpl,
                                IDownloadFileImplementation downloadFileImpl,
                                IMoveOrRenameFileImplementation moveOrRenameFileImpl,
                                IMoveOrRenameFolderImplementation moveOrRenameFolderImpl,
                                IDeleteFileImplementation deleteFileImpl,
                                IDeleteFolderImplementation deleteFolderImpl,
                                ICreateFileImplementation createFileImpl,
                                ICreateFolderImplementation createFolderImpl,
                                IRemoteFileSystemSubscriberImpl remoteFileSystemSubscriberImpl,
                                IGetFileImplementation getFileImpl,
                                IGetFolderImplementation getFolderImpl,
                                IGetViewOnlineUrlImplementation getViewOnlineUrlImpl,
                                IGetThumbnailImplementation getThumbnailImpl,
                                IGetReferencedItemsImplementation getReferencedItemsImpl,
                                IGetCloudStorageFileDetailsImplementation getCloudStorageFileDetailsImpl,
                                IGetDataExplorerPropertiesImplementation getDataExplorerPropertiesImpl,
                                IPermanentIdsImplementation permanentIdsImpl,
                                IGetProjectIdImplementation getProjectIdImpl,
                                ITranslateItemsImplementation translateItemsImpl,
                                IGetItemFromDataImplementation getItemFromDataImpl,
                                IGetFusionDesignUriImplementation getFusionDesignUriImpl,
                                IProjectRootFolderProvider projectRootFolderProvider,
                                ILogger logger,
                                IRequestIdBuilderFactory requestIdBuilderFactory)

        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.projectRootFolderProvider = projectRootFolderProvider ?? throw new ArgumentNullException(nameof(projectRootFolderProvider));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.isEntitledImpl = isEntitledImpl ?? throw new ArgumentNullException(nameof(isEntitledImpl));
            this.getChildrenImpl = getChildrenImpl ?? throw new ArgumentNullException(nameof(getChildrenImpl));
            this.updateFileImpl = updateFileImpl ?? throw new ArgumentNullException(nameof(updateFileImpl));
            this.downloadFileImpl = downloadFileImpl ?? throw new ArgumentNullException(nameof(downloadFileImpl));
            this.moveOrRenameFileImpl = moveOrRenameFileImpl ?? throw new ArgumentNullException(nameof(moveOrRenameFileImpl));
            this.moveOrRenameFolderImpl = moveOrRenameFolderImpl ?? throw new ArgumentNullException(nameof(moveOrRenameFolderImpl));
            this.deleteFileImpl = deleteFileImpl ?? throw new ArgumentNullException(nameof(deleteFileImpl));
            this.deleteFolderImpl = deleteFolderImpl ?? throw new ArgumentNullException(nameof(deleteFolderImpl));
            this.createFileImpl = createFileImpl ?? throw new ArgumentNullException(nameof(createFileImpl));
            this.createFolderImpl = createFolderImpl ?? throw new ArgumentNullException(nameof(createFolderImpl));
            this.remoteFileSystemSubscriberImpl = remoteFileSystemSubscriberImpl ?? throw new ArgumentNullException(nameof(remoteFileSystemSubscriberImpl));
            this.getFileImpl = getFileImpl ?? throw new ArgumentNullException(nameof(getFileImpl));
            this.getFolderImpl = getFolderImpl ?? throw new ArgumentNullException(nameof(getFolderImpl));
            this.getViewOnlineUrlImpl = getViewOnlineUrlImpl ?? throw new ArgumentNullException(nameof(getViewOnlineUrlImpl));
            this.getThumbnailImpl = getThumbnailImpl ?? throw new ArgumentNullException(nameof(getThumbnailImpl));
            this.getCloudStorageFileDetailsImpl = getCloudStorageFileDetailsImpl ?? throw new ArgumentNullException(nameof(getCloudStorageFileDetailsImpl));
            this.getFusionDesignUriImpl = getFusionDesignUriImpl ?? throw new ArgumentNullException(nameof(getFusionDesignUriImpl));
            this.requestIdBuilderFactory = requestIdBuilderFactory ?? throw new ArgumentNullException(nameof(requestIdBuilderFactory));
            this.getReferencedItemsImpl = getReferencedItemsImpl ?? throw new ArgumentNullException(nameof(getReferencedItemsImpl));
            this.getDataExplorerPropertiesImpl = getDataExplorerPropertiesImpl ?? throw new ArgumentNullException(nameof(getDataExplorerPropertiesImpl));
            this.permanentIdsImpl = permanentIdsImpl ?? throw new ArgumentNullException(nameof(permanentIdsImpl));
            this.translateItemsImpl = translateItemsImpl ?? throw new ArgumentNullException(nameof(translateItemsImpl));
            this.getProjectIdImpl = getProjectIdImpl ?? throw new ArgumentNullException(nameof(getProjectIdImpl));
            this.getItemFromDataImpl = getItemFromDataImpl ?? throw new ArgumentNullException(nameof(getItemFromDataImpl));
        }

        // These properties read settings on every access and cache nothing, so later changes in
        // settings show up at once.
        public bool IsEnabled => settings.IsEnabled;

        public string RemoteFileSystemType => settings.RemoteFileSystemType;

        public Guid DataSourceId => settings.DataSourceId;

        public string ImmutableUniqueId => settings.ImmutableUniqueId;

        public string DisplayName => settings.DisplayName;

        public string ShortDisplayName => settings.ShortDisplayName;

        public FileSystemName FolderName => settings.FolderName;

        // Builds a new id on every read: the unique id is the RemoteFileSystemType string and the
        // metadata is the root marker. Compare results by value, not by reference.
        public FileSystemId RootFolderId
        {
            get
            {
                var id = new SyncObjectId(RemoteFileSystemType);
                var metaData = L2FSMetaData.CreateRootMetaData();
                return new FileSystemId(id, metaData);
            }
        }

        public FilePath IconPath => settings.IconPath;

        public bool IsHubSupportViewOnline => settings.IsHubSupportViewOnline;

        public bool SupportsISONamingStandard => settings.SupportsISONamingStandard;

        public bool SupportsOnDemandFileViewableProcessing => settings.SupportsOnDemandFileViewableProcessing;

        public bool CanUploadToSubscriptionRoot => settings.CanUploadToSubscriptionRoot;

        // Only the hub filter value from settings reaches the implementation; the execution
        // context and token are not passed on.
        public Task<bool?> IsEntitledAsync(ExecutionContext executionContext, CancellationToken ct)
        {
            return this.isEntitledImpl.ExecuteAsync(settings.HubSourceFilterValue);
        }

        // Passes the freshly built RootFolderId along with the parent id, so the implementation
        // receives the root id next to the folder being listed.
        public Task<GetChildrenResponse> GetChildrenAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.getChildrenImpl.ExecuteAsync(settings.HubSourceFilterValue, RootFolderId, parentFolderId, requestIdBuilder);
        }

        // The argument order changes on the way down: tempFilePath moves ahead of the two
        // reference lists in the implementation call, so keep both signatures in step when editing
        // either.
        public Task<SingleFileResponse> UpdateFileAsync(ExecutionContext executionContext, FileSystemId fileId, IEnumerable<IFileSystemReference>? referencedFileIds, IEnumerable<IFileSystemReference>? circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.updateFileImpl.ExecuteAsync(fileId, tempFilePath, referencedFileIds, circularReferenceParentFileIds, requestIdBuilder, ct);
        }

        // The caller's output stream is handed through unchanged; this method neither opens nor
        // disposes it, and the returned task completes when the implementation's does.
        public Task DownloadAsync(ExecutionContext executionContext, FileSystemId fileId, Stream output, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.downloadFileImpl.ExecuteAsync(fileId, output, requestIdBuilder, ct);
        }

        public Task<SingleFileResponse> MoveFileToAsync(ExecutionContext executionContext, FileSystemId fileId, FileSystemName newName, IFileSystemId targetFolderId, IEnumerable<FileCustomAttribute>? attributes, CancellationToken ct)
        {
            if (attributes is not null && attributes.Any())
            {
                throw new NotImplementedException();
            }

            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.moveOrRenameFileImpl.ExecuteAsync(fileId, newName, targetFolderId, requestIdBuilder, ct);
        }

        // Both the original and the new name, and both the source and target parent ids, are
        // forwarded, so one implementation covers a rename, a move or both at once.
        public Task<ISingleFolderResponse> MoveFolderToAsync(ExecutionContext executionContext, FileSystemId folderId, FileSystemName originalName, FileSystemName newName, IFileSystemId fromParentId, IFileSystemId targetParentId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.moveOrRenameFolderImpl.ExecuteAsync(folderId, originalName, newName, fromParentId, targetParentId, requestIdBuilder, ct);
        }

        // Deletes by id only. No name or parent is needed because the file id alone identifies the
        // item.
        public Task DeleteFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.deleteFileImpl.ExecuteAsync(fileId, requestIdBuilder, ct);
        }

        // Same pattern as file deletion, routed to the folder-specific implementation.
        public Task DeleteFolderAsync(ExecutionContext executionContext, FileSystemId folderId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.deleteFolderImpl.ExecuteAsync(folderId, requestIdBuilder, ct);
        }

        public Task<SingleFileResponse> LockFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        public Task<SingleFileResponse> UnlockFileAsync(ExecutionContext executionContext, FileSystemId fileId, bool allowAdminOverride, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        // As with updates, tempFilePath moves ahead of the reference lists in the implementation
        // call.
        public Task<SingleFileResponse> CreateFileAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, FileSystemName name, IEnumerable<IFileSystemReference>? referencedFileIds, IEnumerable<IFileSystemReference>? circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.createFileImpl.ExecuteAsync(parentFolderId, name, tempFilePath, referencedFileIds, circularReferenceParentFileIds, requestIdBuilder, ct);
        }

        // Creates the folder under the given parent; the response type matches the other
        // single-folder operations.
        public Task<ISingleFolderResponse> CreateFolderAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, FileSystemName name, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.createFolderImpl.ExecuteAsync(parentFolderId, name, requestIdBuilder, ct);
        }

        // Only the last element of the hierarchy is handed to the subscriber implementation.
        // Last() enumerates the whole sequence and throws InvalidOperationException if it is
        // empty.
        public Task CreateRemoteFileSystemSubscriberAsync(IEnumerable<FileSystemId> syncFolderHierarchy, string syncToken, bool isResubscribe, IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer remotePermissionsConsumer)
        {
            return this.remoteFileSystemSubscriberImpl.CreateSubscriberAsync(syncFolderHierarchy.Last(), syncToken, isResubscribe, subscriber, remotePermissionsConsumer);
        }

        // Cancellation is keyed by the same sync folder id that the subscriber was created for.
        public Task CancelRemoteFileSystemSubscriberAsync(IFileSystemId syncFolderId)
        {
            return this.remoteFileSystemSubscriberImpl.CancelSubscriberAsync(syncFolderId);
        }

        // Single-item lookup that follows the shared pattern of a request-id builder plus token.
        public Task<SingleFileResponse> GetFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.getFileImpl.ExecuteAsync(fileId, requestIdBuilder, ct);
        }

        // Folder counterpart of GetFileAsync, with the same request-id handling.
        public Task<ISingleFolderResponse> GetFolderAsync(ExecutionContext executionContext, FileSystemId folderId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return this.getFolderImpl.ExecuteAsync(folderId, requestIdBuilder, ct);
        }

        // No execution context is passed to this method, so the request-id builder is built from
        // ExecutionContext.Empty and carries only the analytics id.
        public Task<IReadOnlyDictionary<string, IFileSystemId>> GetItemIdsByPermanentIdsAsync(IEnumerable<string> permanentIds, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(ExecutionContext.Empty, this.settings.AnalyticsId);
            return this.permanentIdsImpl.GetItemIdsByPermanentIdsAsync(permanentIds, requestIdBuilder, ct);
        }

        // Synchronous and without a request id. The implementation derives the permanent id
        // directly from the given item id.
        public string GetPermanentIdForItem(FileSystemId itemId)
        {
            return this.permanentIdsImpl.GetPermanentIdForItem(itemId);
        }

        // Synchronous lookup; no request-id builder or token takes part.
        public ProjectId GetProjectIdForItem(IFileSystemId itemId)
        {
            return getProjectIdImpl.GetProjectIdForItem(itemId);
        }

        // No request-id builder is built here. Only the id, the requested size and the token reach
        // the implementation.
        public Task<byte[]?> GetThumbnailAsync(FileSystemId fileSystemId, int size, CancellationToken cancellationToken)
        {
            return this.getThumbnailImpl.ExecuteAsync(fileSystemId, size, cancellationToken);
        }

        // Synchronous batch translation. The result sequence comes straight from the
        // implementation, so any deferred enumeration stays deferred.
        public IEnumerable<TranslationResult> TranslateItems(IEnumerable<TranslationItem> items)
        {
            return translateItemsImpl.Execute(items);
        }

        // The long suffix keeps the product out of int range: 5 × 1024 × 1024 × 1024 =
        // 5,368,709,120, which is more than Int32.MaxValue (2,147,483,647).
        public Task<long> GetMaxFileSizeForUploadAsync()
        {
            // There is a file size limit of 5GB for uploads
            return Task.FromResult(5L * 1024 * 1024 * 1024);
        }

        // The URL is computed synchronously from extendedInformation.FileId alone and wrapped in a
        // completed task. The parent folder information and token are not consulted.
        public Task<string> GetViewOnlineUrlForItemAsync(IFileSystemObjectExtendedInformation extendedInformation, IFileSystemObjectExtendedInformation parentFolderInformation, CancellationToken ct)
        {
            return Task.FromResult(getViewOnlineUrlImpl.Execute(extendedInformation.FileId));
        }

        // Unlike its neighbours, this one awaits the implementation with ConfigureAwait(false), so
        // the continuation does not resume on the caller's context.
        public async Task<CloudStorageFileDetails> GetCloudStorageFileDetailsAsync(ExecutionContext executionContext, FileSystemId fileSystemId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(executionContext, this.settings.AnalyticsId);
            return await this.getCloudStorageFileDetailsImpl.ExecuteAsync(fileSystemId, requestIdBuilder, ct).ConfigureAwait(false);
        }

        public Task<NamingStandardRuleConfiguration?> GetNamingStandardAsync(ExecutionContext executionContext, IFileSystemId folderId, IFolderNamingStandard folderNamingStandard, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        public Task<IDictionary<string, IFolderNamingStandard>> GetNamingStandardsAsync(ExecutionContext executionContext, IFileSystemId folderId, IEnumerable<string> urns, int batchSize, CancellationToken ct)
        {
            throw new NotImplementedException();

        }

        public Task<bool> ProcessFileViewablesAsync(IEnumerable<FileSystemId> fileSystemIds, int processViewableApiBatchSize, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        public Task<bool> HasNamingStandardAsync(IFileSystemId folderId)
        {
            throw new NotImplementedException();
        }

        // No execution context parameter exists, so ExecutionContext.Empty seeds the request-id
        // builder.
        public Task<IEnumerable<IReferencedRemoteFile>> GetReferencedItemsAsync(IFileSystemId fileId, CancellationToken ct)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(ExecutionContext.Empty, this.settings.AnalyticsId);
            return this.getReferencedItemsImpl.ExecuteAsync(fileId, requestIdBuilder, ct);
        }

        // The request-id builder comes from ExecutionContext.Empty, as in the other context-less
        // lookups.
        public Task<IDictionary<string, string>> GetDataExplorerPropertiesAsync(FileSystemId fileSystemId, CancellationToken cancellationToken)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(ExecutionContext.Empty, this.settings.AnalyticsId);
            return this.getDataExplorerPropertiesImpl.ExecuteAsync(fileSystemId, requestIdBuilder, cancellationToken);
        }

        // No custom attributes are ever returned. A null id list gives an empty dictionary, and
        // every given id maps to an empty list, so [a, b] yields {a: [], b: []}. ToDictionary
        // throws ArgumentException if the same id appears twice.
        public Task<IReadOnlyDictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>> GetFileAttributeValuesAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, IEnumerable<IFileSystemId>? fileIds, CancellationToken ct)
        {
            if (fileIds is null)
            {
                return Task.FromResult((IReadOnlyDictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>)new Dictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>());
            }

            return Task.FromResult<IReadOnlyDictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>>(fileIds.ToDictionary(f => f, _ => (IReadOnlyList<FileCustomAttribute>)Array.Empty<FileCustomAttribute>()));
        }

        // Resolves an item from a data string. The request-id builder comes from
        // ExecutionContext.Empty because no context is supplied.
        public Task<FileSystemId> GetItemFromDataAsync(string data, CancellationToken cancellationToken)
        {
            var requestIdBuilder = this.requestIdBuilderFactory.Create(ExecutionContext.Empty, this.settings.AnalyticsId);
            return getItemFromDataImpl.ExecuteAsync(data, requestIdBuilder, cancellationToken);
        }

        // The project ids are compared through ProjectId's == operator, but the hub ids are
        // compared ordinal and case-insensitively, so hub "b.ABC" matches "B.abc" while the
        // project ids must be equal under that operator.
        public bool IsProjectMatch(ICommonWorkspaceProjectInfo projectInfo, IFileSystemId projectFileSystemId)
        {
            var l2fsProjectMetaData = GetProjectInfo(projectFileSystemId);

            return l2fsProjectMetaData.ProjectId == projectInfo.CommonWorkspaceId && l2fsProjectMetaData.HubId.Equals(projectInfo.HubCommonWorkspaceId, StringComparison.OrdinalIgnoreCase);
        }

        // Checks only the hub id decoded from the project's metadata, with the same
        // case-insensitive ordinal comparison used in IsProjectMatch.
        public bool IsProjectInHub(ICommonWorkspaceHubInfo hubInfo, IFileSystemId projectFileSystemId)
        {
            var l2fsProjectMetaData = GetProjectInfo(projectFileSystemId);

            return l2fsProjectMetaData.HubId.Equals(hubInfo.CommonWorkspaceId, StringComparison.OrdinalIgnoreCase);
        }

        // Here the hub id comes from the id's own unique id value rather than from its metadata,
        // because a hub id carries no project metadata to decode.
        public bool IsHubMatch(ICommonWorkspaceHubInfo hubInfo, IFileSystemId hubFileSystemId)
        {
            return hubFileSystemId.UniqueId.Value.Equals(hubInfo.CommonWorkspaceId, StringComparison.OrdinalIgnoreCase);
        }

        // Two-step decode: the raw metadata string becomes a generic builder, then project
        // metadata is read from that builder. The unique id value and the decoded metadata are
        // wrapped in ProjectInfo with null as the third argument.
        private static IProjectInfo GetProjectInfo(IFileSystemId projectFileSystemId)
        {
            var metaDataBuilder = MetaData.Deserialize(projectFileSystemId.MetaData);
            var l2fsProjectMetaData = L2FSMetaData.DeserializeProjectMetaData(metaDataBuilder);
            return new ProjectInfo(projectFileSystemId.UniqueId.Value, l2fsProjectMetaData, null);
        }

        // Synchronous; builds the handler URI from the file id and hub id without any remote call
        // made here.
        public string GetAppHandlerUri(IFileSystemId fileId, IFileSystemId hubId)
        {
            return this.getFusionDesignUriImpl.Execute(fileId, hubId);
        }

        public Task<IEnumerable<NameBlockRule>> GetFolderAttributeDefinitionsAsync(ExecutionContext executionContext, IFileSystemId folderId, CancellationToken ct)
        {
            throw new NotImplementedException();
        }

        // The root folder id must be resolved first because it is embedded in the project metadata
        // being built. Null optional project fields become empty strings. The tuple is
        // (rootFolderId, serialized metadata).
        public async Task<(string, string)> ResolveSubscriptionMetaDataAsync(CommonWorkspaceProjectProvider.CWHubInfo hub, CommonWorkspaceProjectProvider.CWProjectInfo project, CancellationToken ct)
        {
            logger.Log(LogType.Info,
                "ResolveSubscriptionMetaDataAsync: projectId={ProjectId}, driveType={DriveType}",
                project.ProjectId,
                project.DriveType);

            // Cancellation from the root-folder lookup surfaces here and ends the whole
            // resolution; other lookup failures have already been turned into the fallback value.
            var rootFolderId = await ResolveRootFolderIdAsync(project, ct).ConfigureAwait(false);

            var metaData = L2FSMetaData.CreateProjectMetaData(project.HubId, new ProjectId(project.ProjectId), project.ProjectWebUrl ?? string.Empty, project.CollectionId ?? string.Empty, project.FileSystemId ?? string.Empty, rootFolderId);

            logger.Log(LogType.Info,
                "Metadata resolved: hubId={HubId}, projectId={ProjectId}, rootFolderId={RootFolderId}",
                project.HubId,
                project.ProjectId,
                rootFolderId);
            logger.Log(LogType.Debug,
                "Full metadata: {MetaData}",
                metaData);

            return (rootFolderId, metaData);
        }

        // The live lookup runs only when both collectionId and fileSystemId are non-empty;
        // otherwise it goes straight to the fallback. A non-empty live result wins. An empty
        // result or any non-cancellation exception falls through to project.RootFolderId, or to an
        // empty string when that is null.
        private async Task<string> ResolveRootFolderIdAsync(CommonWorkspaceProjectProvider.CWProjectInfo project, CancellationToken ct)
        {
            var collectionId = project.CollectionId;
            var fileSystemId = project.FileSystemId;
            // Hosting L2FS is the authoritative source for projectRootFolderId.
            // Call it live whenever we have collectionId and fileSystemId; bootstrap values are only a fallback.
            if (!string.IsNullOrEmpty(collectionId) && !string.IsNullOrEmpty(fileSystemId))
            {
                try
                {
                    logger.Log(
                        LogType.Info,
                        "ResolveRootFolderIdAsync: calling L2FS with collectionId={CollectionId}, fileSystemId={FileSystemId}",
                        collectionId!,
                        fileSystemId!);

                    // The null-forgiving operators rely on the non-empty check above; both values
                    // are known to be set here.
                    var l2FsRootFolderId = await projectRootFolderProvider
                        .TryGetRootFolderIdAsync(collectionId!, fileSystemId!, ct)
                        .ConfigureAwait(false);

                    // A null or empty answer counts as no answer, so the fallback below is used
                    // rather than an empty root id.
                    if (!string.IsNullOrEmpty(l2FsRootFolderId))
                    {
                        logger.Log(
                            LogType.Info,
                            "L2FS resolved rootFolderId={RootFolderId}",
                            l2FsRootFolderId);
                        return l2FsRootFolderId;
                    }

                    logger.Log(
                        LogType.Info,
                        "L2FS returned empty rootFolderId for project {ProjectId}; falling back to RootFolderId",
                        project.ProjectId);
                }
                catch (OperationCanceledException)
                {
                    // This clause must stay ahead of the general catch, so cancellation propagates
                    // to the caller instead of being logged and replaced by the fallback.
                    throw;
                }
                catch (Exception ex)
                {
                    // The explicit null casts pick the logger overload that takes an exception.
                    // The failure is logged as Critical but not rethrown, and execution continues
                    // to the fallback.
                    logger.Log(
                        LogType.Critical,
                        (IEnumerable<string>?)null,
                        (IEnumerable<KeyValuePair<string, string>>?)null,
                        ex,
                        "Failed to retrieve rootFolderId from L2FS for project {ProjectId}; falling back to RootFolderId.",
                        project.ProjectId);
                }
            }

            // Reached when inputs were missing, the lookup returned empty, or the lookup threw. A
            // null project root becomes an empty string, so the caller always receives a non-null
            // string.
            var fallbackRootFolderId = project.RootFolderId ?? string.Empty;
            logger.Log(
                LogType.Info,
                "Using fallback rootFolderId={RootFolderId} for project {ProjectId}",
                fallbackRootFolderId,
                project.ProjectId);

            return fallbackRootFolderId;
        }

        // Identity translation: the value is returned unchanged, and the property definition id
        // and context properties are not read.
        public IFileSystemPropertyValue TranslateOutgoingPropertyValue(string propertyDefinitionId, IFileSystemPropertyValue value, IReadOnlyDictionary<string, IFileSystemPropertyValue> contextProperties)
        {
            return value;
        }
    }
}
