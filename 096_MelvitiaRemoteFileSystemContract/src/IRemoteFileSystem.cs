using Autodesk.Common.IO;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Melvitia.RemoteFileSystem.Contracts.Responses;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;


namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// An implementation of this interface is injected by Pipeline (<see cref="RemoteFileServiceImpl"/>)
/// and consumed by Desktop to fetch information about a remote file sharing service.
/// </summary>
/// <remarks>
/// This should only return POCOs and not pass executable instances over threads.
/// This allows flexibility in data source implementation especially as to what is in-proc and marshal-by-reference.
/// </remarks>
public interface IRemoteFileSystem
{
    /// <summary>
    /// Indicates whether this remote file system is enabled for the current user.
    /// </summary>
    bool IsEnabled { get; }

    /// <summary>
    /// The type of remote file system.
    /// </summary>
    string RemoteFileSystemType { get; }

    /// <summary>
    /// The ID of the Data Source for this Remote File System (Desktop's <see cref="Melvitia.FileSystem.Common.FileSystemConstants.RemoteFsDataSourceId"/>)
    /// or <see cref="Guid.Empty"/> if remote file system is not enabled.
    /// </summary>
    /// <remarks>
    /// This is used to group the Subscription, Download, and Work nodes for the Remote File System in the tree.
    /// So, this should be unique within the IDE but constant across one instance of the IDE.
    /// So, should be set to the same value as <see cref="IRemoteFileSystemRegistry.GetDataSourceId"/>
    /// </remarks>
    Guid DataSourceId { get; }

    /// <summary>
    /// The immutable, non-null (but can be whitespace), unique ID including across forks and installs.
    /// </summary>
    string ImmutableUniqueId { get; }

    /// <summary>
    /// A user-friendly local name for this especially in log messages and for use in Repo2Label.
    /// </summary>
    string DisplayName { get; }

    /// <summary>
    /// Gets a short display name.
    /// </summary>
    string ShortDisplayName { get; }

    /// <summary>
    /// Gets the name of the Folder that this remote file system is a part of.
    /// </summary>
    FileSystemName FolderName { get; }

    /// <summary>
    /// Gets root folder Id.
    /// </summary>
    FileSystemId RootFolderId { get; }

    /// <summary>
    /// Data presenter icon resource path for this file system.
    /// </summary>
    FilePath IconPath { get; }

    /// <summary>
    /// Gets a value indicating whether hub supports View-Online.
    /// </summary>
    bool IsHubSupportViewOnline { get; }

    /// <summary>
    /// Identifies if Common Workspace supports ISO Naming Standard .
    /// </summary>
    bool SupportsISONamingStandard { get; }

    /// <summary>
    /// Indicates whether the Common Workspace is able to transform/analyze supported workspace files.
    /// </summary>
    /// <remarks>
    /// This value being <c>true</c> allows workspace files to be automatically transformed and analyzed
    /// on upload or when this value is changed to <c>true</c> for the first time. After the transformation job has
    /// been submitted, the ViewViewableJobStatusCommercialBehavior will handle updating the last analyzed property.
    /// </remarks>
    bool SupportsOnDemandFileViewableProcessing { get; }

    /// <summary>
    /// Whether folders can be created at the subscription root folder. Different examples include Fusion Teams (true), and Autodesk Docs (false)
    /// </summary>
    bool CanUploadToSubscriptionRoot { get; }

    /// <summary>
    /// Determine if the current user has entitlement to this particular remote file system type.
    /// </summary>
    /// <returns> A boolean indicating that the current user has entitlement, or null if a definitive answer cannot be determined.  </returns>
    Task<bool?> IsEntitledAsync(ExecutionContext executionContext, CancellationToken ct);

    /// <summary>
    /// Get all the children of the folder with the given ID returning the true parent ID and their child folders and files.
    /// </summary>
    Task<GetChildrenResponse> GetChildrenAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, CancellationToken ct);

    /// <summary>
    /// Update a File's properties and content.  Replaces the properties and content of the existing file.
    /// Throws ItemNotFoundException if the file doesn't already exist.
    /// </summary>
    Task<SingleFileResponse> UpdateFileAsync(ExecutionContext executionContext, FileSystemId fileId, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct);

    /// <summary>
    /// Download a file given its id and local path to be downloaded.
    /// Throws FileNotFoundException if the file doesn't exist.
    /// </summary>
    Task DownloadAsync(ExecutionContext executionContext, FileSystemId fileId, Stream output, CancellationToken ct);

    /// <summary>
    /// Move/Rename the current identified by the given Remote fileId to the given folder with the new name.
    /// This is a server side move and rename.
    /// Returns the updated <see cref="ISingleFileResponse"/> details of the moved and renamed file.
    /// </summary>
    Task<SingleFileResponse> MoveFileToAsync(ExecutionContext executionContext, FileSystemId fileId, FileSystemName newName, IFileSystemId targetFolderId, IEnumerable<FileCustomAttribute> attributes, CancellationToken ct);

    /// <summary>
    /// Move/Rename the item identified by the given Remote folderId to the given folder with the new name.
    /// This is a server side move and rename.
    /// May return a new Id of the updated <see cref="ISingleFolderResponse"/> details of the moved and renamed folder.
    /// </summary>
    Task<ISingleFolderResponse> MoveFolderToAsync(ExecutionContext executionContext, FileSystemId folderId,
        FileSystemName originalName, FileSystemName newName, IFileSystemId fromParentId, IFileSystemId targetParentId, CancellationToken ct);

    /// <summary>
    /// Delete a file.
    /// </summary>
    Task DeleteFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct);

    /// <summary>
    /// Delete a folder recursively.
    /// </summary>
    Task DeleteFolderAsync(ExecutionContext executionContext, FileSystemId folderId, CancellationToken ct);

    /// <summary>
    /// Lock the given Remote fileId, returning the <see cref="ISingleFileResponse"/> details of the locked given file.
    /// </summary>
    Task<SingleFileResponse> LockFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct);

    /// <summary>
    /// Unlock the given Remote fileId, returning the <see cref="ISingleFileResponse"/> details of the unlocked given file.
    /// </summary>
    Task<SingleFileResponse> UnlockFileAsync(ExecutionContext executionContext, FileSystemId fileId, bool allowAdminOverride, CancellationToken ct);

    /// <summary>
    /// Creates an empty file with the content and the given name in the given folder identified by the id.
    /// Returns the <see cref="ISingleFileResponse"/> details of the created file.
    /// </summary>
    Task<SingleFileResponse> CreateFileAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, FileSystemName name, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct);

    /// <summary>
    /// Creates a folder in the given folder identified by the id with the name.
    /// Returns the <see cref="ISingleFolderResponse"/> details of the created folder.
    /// </summary>
    Task<ISingleFolderResponse> CreateFolderAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, FileSystemName name, CancellationToken ct);

    /// <summary>
    /// Create a subscription of the given hierarchy. 
    /// </summary>
    Task CreateRemoteFileSystemSubscriberAsync(IEnumerable<FileSystemId> syncFolderHierarchy, string syncToken, bool isResubscribe, IRemoteFileSystemSubscriber subscriber, IRemotePermissionsConsumer remotePermissionsConsumer);

    /// <summary>
    /// Cancel a subscription of the given hierarchy. 
    /// </summary>
    Task CancelRemoteFileSystemSubscriberAsync(IFileSystemId syncFolderId);

    /// <summary>
    /// Fetches the <see cref="IRemoteFile"/> details of the given file identified by the file id.
    /// </summary>
    Task<SingleFileResponse> GetFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct);

    /// <summary>
    /// Fetches the <see cref="IRemoteFolder"/> details of the given folder identified by the folder id.
    /// </summary>
    Task<ISingleFolderResponse> GetFolderAsync(ExecutionContext executionContext, FileSystemId folderId, CancellationToken ct);

    /// <summary>
    /// Gets the item ids for the given permanent ids.
    /// </summary>
    /// <returns>Dictionary permanent ids -> item ids</returns>
    Task<IReadOnlyDictionary<string, IFileSystemId>> GetItemIdsByPermanentIdsAsync(IEnumerable<string> permanentIds, CancellationToken ct);

    /// <summary>
    /// Gets the permanent id for a given item id.
    /// </summary>
    string GetPermanentIdForItem(FileSystemId itemId);

    /// <summary>
    /// Gets the project id for a given item id.
    /// </summary>
    ProjectId GetProjectIdForItem(IFileSystemId itemId);

    /// <summary>
    /// Gets a thumbnail for a file.
    /// </summary>
    /// <param name="size">Must be 128 or 300</param>
    Task<byte[]> GetThumbnailAsync(FileSystemId fileSystemId, int size, CancellationToken cancellationToken);

    /// <summary>
    /// Translates provided <see cref="TranslationItem"/>s to <see cref="TranslationResult"/>s of the same size.
    /// </summary>
    IEnumerable<TranslationResult> TranslateItems(IEnumerable<TranslationItem> items);

    /// <summary>
    /// Gets the maximum file size allowed for upload.
    /// </summary>
    Task<long> GetMaxFileSizeForUploadAsync();

    /// <summary>
    /// Gets the view-online URL for an item.
    /// </summary>
    Task<string> GetViewOnlineUrlForItemAsync(IFileSystemObjectExtendedInformation extendedInformation, IFileSystemObjectExtendedInformation parentFolderInformation, CancellationToken ct);

    /// <summary>
    /// Gets the details about a cloud storage driven file.
    /// </summary>
    Task<CloudStorageFileDetails> GetCloudStorageFileDetailsAsync(ExecutionContext executionContext, FileSystemId fileSystemId, CancellationToken ct);

    /// <summary>
    /// Get naming standard for given folder.
    /// </summary>
    /// <param name="executionContext">Execution context.</param>
    /// <param name="folderId">Folder id.</param>
    /// <param name="folderNamingStandard">Naming standard information of the folder if exists.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Naming standard rule configuration.</returns>
    Task<NamingStandardRuleConfiguration> GetNamingStandardAsync(ExecutionContext executionContext, IFileSystemId folderId, IFolderNamingStandard folderNamingStandard, CancellationToken ct);

    /// <summary>
    /// Submits a job to Viewer Metadata Service (VMS) to extract file properties for the given file ids.
    /// </summary>
    Task<bool> ProcessFileViewablesAsync(IEnumerable<FileSystemId> fileSystemIds, int processViewableApiBatchSize, CancellationToken ct);

    /// <summary>
    /// Get naming standards for given folders. 
    /// </summary>
    /// <param name="executionContext">Execution context.</param>
    /// <param name="folderId">Folder id.</param>
    /// <param name="urns">Folder urns.</param>
    /// <param name="batchSize">Indicates how many folders to fetch at the same time.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Dictionary of Folder Urn to Naming standards.</returns>
    Task<IDictionary<string, IFolderNamingStandard>> GetNamingStandardsAsync(ExecutionContext executionContext, IFileSystemId folderId, IEnumerable<string> urns, int batchSize, CancellationToken ct);

    /// <summary>
    /// Indicates if a folder has naming standard
    /// </summary>
    /// <param name="folderId">folder id</param>
    /// <returns>true if the folder has naming standard</returns>
    /// <remarks>Note: It does not indicate if the naming standard is valid</remarks>
    Task<bool> HasNamingStandardAsync(IFileSystemId folderId);

    /// <summary>
    /// Gets the references for a given RFS file id
    /// </summary>
    Task<IEnumerable<IReferencedRemoteFile>> GetReferencedItemsAsync(IFileSystemId fileId, CancellationToken ct);

    /// <summary>
    /// Gets item properties match data explorer UI for Common Workspace provider
    /// </summary>
    Task<IDictionary<string, string>> GetDataExplorerPropertiesAsync(FileSystemId fileSystemId, CancellationToken cancellationToken);

    /// <summary>
    /// Gets the attribute values for multiple file ids.
    /// </summary>
    /// <param name="executionContext">Execution context.</param>
    /// <param name="parentFolderId">Project root folder.</param>
    /// <param name="fileIds">Collection of Files</param>
    /// <param name="ct">Cancellation token.</param>
    Task<IReadOnlyDictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>> GetFileAttributeValuesAsync(ExecutionContext executionContext, IFileSystemId parentFolderId, IEnumerable<IFileSystemId> fileIds, CancellationToken ct);

    /// <summary>
    /// Creates an IFileSystemId from a Data string
    /// </summary>
    /// <param name="data">Data string passed</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>IFileSystemId</returns>
    Task<FileSystemId> GetItemFromDataAsync(string data, CancellationToken cancellationToken);

    /// <summary>
    /// Checks if provider ids map to given project id.
    /// </summary>
    bool IsProjectMatch(ICommonWorkspaceProjectInfo projectInfo, IFileSystemId projectFileSystemId);

    /// <summary>
    /// Checks if project id is in given hub.
    /// </summary>
    bool IsProjectInHub(ICommonWorkspaceHubInfo hubInfo, IFileSystemId projectFileSystemId);

    /// <summary>
    /// Checks if provider id maps to provided hub id.
    /// </summary>
    bool IsHubMatch(ICommonWorkspaceHubInfo hubInfo, IFileSystemId hubFileSystemId);

    /// <summary>
    /// Gets the app handler uri for the item id.
    /// </summary>
    string GetAppHandlerUri(IFileSystemId fileId, IFileSystemId hubId);

    /// <summary>
    /// Gets the folder attribute definitions of a given folder.
    /// Note: Supported only if folder is controlledByTemplate and parent folder is hub.
    /// </summary>
    Task<IEnumerable<NameBlockRule>> GetFolderAttributeDefinitionsAsync(ExecutionContext executionContext, IFileSystemId folderId, CancellationToken ct);

    /// <summary>
    /// Validates the hub and project and returns an actionable error for the user indicating what exactly is wrong.
    /// </summary>
    Task<(string, string)> ResolveSubscriptionMetaDataAsync(CWHubInfo hub, CWProjectInfo project, CancellationToken ct);

    /// <summary>
    /// To translate the property value to expected outgoing format as per remote file system.
    /// </summary>
    /// <param name="propertyDefinitionId">Property definition id.</param>
    /// <param name="value">Property value.</param>
    /// <param name="contextProperties">All property values.</param>
    /// <returns>Translated Property value.</returns>
    IFileSystemPropertyValue TranslateOutgoingPropertyValue(string propertyDefinitionId, IFileSystemPropertyValue value, IReadOnlyDictionary<string, IFileSystemPropertyValue> contextProperties);
}
