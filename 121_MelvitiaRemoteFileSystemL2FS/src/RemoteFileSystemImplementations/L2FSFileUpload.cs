using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions.Collections;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities;
using Autodesk.HttpClient.L2FS.Requests;
using Autodesk.HttpClient.L2FS.Responses.Entities;
using Autodesk.HttpClient.L2FS.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Common;
using System.IO;
using System.Threading;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;
using static Melvitia.RemoteFileSystem.L2FS.L2FSMetaData;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Parsers;
using Melvitia.Common.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations;

/// <summary>
/// File Upload implemented with L2FS
/// </summary>
internal sealed class L2FSFileUpload : IL2FSFileUpload
{
    private readonly IL2FSClient _l2fsClient;
    private readonly IFileSystem _fileSystem;
    private readonly IFileTransferClient _fileTransferClient;

    /// <summary>
    /// Constructor for L2FSFileUpload type
    /// </summary>
    /// <param name="l2fsClient">IL2FSClient reference used for performing remote file system operations</param>
    /// <param name="fileSystem">IFileSystem reference for working with files using System.IO</param>
    /// <param name="fileTransferClient">IFileTransferClient reference which is used to upload file</param>
    public L2FSFileUpload(
        IL2FSClient l2fsClient,
        IFileSystem fileSystem,
        IFileTransferClient fileTransferClient)
    {
        // Setting the IL2FSClient internal reference to use l2fs.
        _l2fsClient = l2fsClient;

        // Setting the IFileSystem internal reference to use system.io to read.
        _fileSystem = fileSystem;

        // Setting the IFileTransferClient internal reference to use for
        // uploading file.
        _fileTransferClient = fileTransferClient;
    }

    /// <summary>
    /// Handler to upload file to remote file system asynchronously.
    /// </summary>
    /// <param name="projectInfo">Input project information required to upload file.</param>
    /// <param name="syncItem">File meta data info like unique ID, parent folder uniqueId, display name and etc.</param>
    /// <param name="name">FileSystemName type containing RelativePath of FileSystemPath</param>
    /// <param name="parentIdOrFileId">File or Folder Id object containing unique Id of the file or parent folder.</param>
    /// <param name="tempFilePath">FilePath of the file to upload</param>
    /// <param name="referencedFileIds">File reference list of all the child of the file to upload.</param>
    /// <param name="circularReferenceParentFileIds">File reference list of all the parents of the file to upload.</param>
    /// <param name="requestIdBuilder">Builder to add service name while building Request Id</param>
    /// <param name="ct">CancellationToken to cancel the task</param>
    /// <returns>Gives back detail info of the file uploaded</returns>
    public async Task<FileSyncItem> UploadFileAsync(
        IProjectInfo projectInfo,
        SyncItem? syncItem,
        FileSystemName? name,
        IFileSystemId? parentIdOrFileId,
        FilePath tempFilePath,
        IEnumerable<IFileSystemReference>? referencedFileIds,
        IEnumerable<IFileSystemReference>? circularReferenceParentFileIds,
        IRequestIdBuilder requestIdBuilder,
        CancellationToken ct)
    {
        // Constructing the FileSystemName information using SyncItem
        // If SyncItem is not there then uses the name passed as input
        var fsName = syncItem?.Name.ToFileSystemName() ?? name
            ?? throw new ArgumentNullException(nameof(name), "SyncItem or name must be provided.");

        // Constructing the L2FSContext for the request
        var context = new L2FSContext(projectInfo.CollectionId, projectInfo.FileSystemId);

        // Using IFileSystem to get info like length of file
        var fileInfo = _fileSystem.CreateFileInfo((string)tempFilePath);

        // Building request id using the IRequestIdBuilder
        // with the service name set
        requestIdBuilder.SetServiceName(_l2fsClient.AnalyticsId);
        // The same request id goes to the start call and the storage transfer. Completion and
        // relationship requests build their own ids.
        var requestId = requestIdBuilder.Build();

        // Sending the request to start the file upload with L2FS
        var startUploadFileRequest = new StartUploadFileToStorageRequest(context, (string)(RelativePath)fsName, requestId);
        // The start call supplies the storage location, so it has to come before the transfer. The
        // transfer in turn has to finish before the completion call.
        var startUploadFileResponse = await _l2fsClient.StartUploadFileAsync(startUploadFileRequest, ct)
            .ConfigureAwait(false);

        // Validate the response
        if (startUploadFileResponse.StorageId is null)
        {
            // The storage id is needed both for sending the bytes and for completing the upload,
            // so the method stops here before anything is transferred.
            throw new InvalidOperationException("StorageId cannot be null. Ensure the file system is properly configured for uploads.");
        }

        // Uploading the file to cloud storage using the obtained storage ID
        await UploadFileToCloudAsync(startUploadFileResponse.StorageId, (string)tempFilePath, requestId, ct)
        .ConfigureAwait(false);

        // Extracting a list of referenced file Ids to create relationships and splitting them
        // into chunks within the relationship creation limit
        var referencedFileIdsList = (referencedFileIds ?? Enumerable.Empty<IFileSystemReference>())
            .Chunk(Relationship.RelationshipCreationLimitation).ToList();

        // Extracting the referencedFileIds and preparing relationship reference
        // to first chunk
        var referencedFileIdsFirst = referencedFileIdsList.FirstOrDefault();
        // Only the first chunk of references goes with the complete-upload request, with a null
        // parent version because the new version id is not known until that call returns. An empty
        // or missing list yields an empty sequence here.
        var referencedFileIdsFirstRef = referencedFileIdsFirst?.Select(x => CreateRelationshipObject(null, x)) ?? [];

        // The MIME type and extension both come from the relative path of the name, not from the
        // temporary file path, which may carry a different extension.
        var mimetype = GetMimeType(((RelativePath)fsName).Value);

        // Extracting the file extension from the file name or path
        var fileExtension = Path.GetExtension(((RelativePath)fsName).Value).TrimStart('.');

        string? fileId = null;
        string folderId;
        // An existing sync item supplies both the file id and its folder. Without one, the file id
        // stays null and the folder comes from parentIdOrFileId.
        if (syncItem is not null)
        {
            fileId = syncItem.Id;
            folderId = syncItem.ParentFolderId;
        }
        else
        {
            // If the project is a CW subscription and the parent is the project, then using the project root folder as the parent folder.
            // Otherwise, using the parentIdOrFileId's unique Id value (which would be the parent folder).
            folderId = projectInfo.IsCwSubscription && MetaData.Deserialize(parentIdOrFileId.MetaData).Format == MetaDataFormat.Project
                    ? projectInfo.ProjectRootFolder
                    : parentIdOrFileId.UniqueId.Value;
        }

        // Building the request ID for complete op
        var completeUploadId = requestIdBuilder.Build();

        // Sending the request to complete the file upload with L2FS
        // using the first chunk of file references
        var completeUploadFileRequest = new CompleteUploadFileToStorageRequest(
            context,
            startUploadFileResponse.StorageId,
            fileId,
            (string)(RelativePath)fsName,
            folderId,
            fileInfo.Length,
            mimetype,
            fileExtension,
            referencedFileIdsFirstRef,
            completeUploadId);

        var response = await _l2fsClient.CompleteUploadFileAsync(completeUploadFileRequest, ct)
            .ConfigureAwait(false);

        // The relationship steps below need the new version id, so a missing version stops the
        // method before any extra relationships are created. The file has already been stored and
        // completed by this point.
        var version = Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(
                    response.UploadedFile.Components.Version, nameof(response.UploadedFile.Components.Version), nameof(UploadFileAsync));

        // With two or more chunks, every chunk after the first is sent as separate relationship
        // requests, now parented by the version the complete call returned. For example, with a
        // limit of 50 and 120 references, 50 go with the completion and the remaining 70 go out in
        // two requests of 50 and 20.
        if (referencedFileIdsList.Count > 1)
        {
            // The first chunk was already sent with the completion request, so it is dropped to
            // avoid creating those relationships twice.
            referencedFileIdsList.RemoveAt(0);
            var relationshipGroups = referencedFileIdsList.Select(chunk => chunk
            .Select(x => CreateRelationshipObject(version.Id, x)));

            await CreateRelationshipsAsync(context, relationshipGroups, requestIdBuilder, ct)
                .ConfigureAwait(false);
        }

        // Creating relationship based on input reference file list
        if (circularReferenceParentFileIds?.Any() == true)
        {
            // Parent references are reversed: each parent's version becomes the relationship
            // parent and the newly uploaded version is the child. They are chunked with the same
            // limit as the child references.
            var parentRelationshipGroups = circularReferenceParentFileIds.Chunk(Relationship.RelationshipCreationLimitation)
                .Select(chunk => chunk.Select(y => CreateCircularRelationshipObject(y, version.Id)));

            await CreateRelationshipsAsync(context, parentRelationshipGroups,
                requestIdBuilder, ct).ConfigureAwait(false);
        }

        // The returned item is the one from the completion response. Relationships created
        // afterwards do not change it.
        return response.UploadedFile;
    }

    /// <summary>
    /// Gets the MIME Type for the specified file
    /// </summary>
    /// <param name="fileName">Name of the uploaded file</param>
    /// <returns>MIME Type of the file</returns>
    private static string GetMimeType(string fileName) => MimeTypes.FromExtension(Path.GetExtension(fileName));

    /// <summary>
    /// Uploads file to cloud
    /// </summary>
    /// <param name="storageId">Storage Id where the file needs to be uploaded</param>
    /// <param name="filePath">File path of the file to be uploaded</param>
    /// <param name="requestId">Request Id for the upload operation stored in the storage location's metadata</param>
    /// <param name="ct">Cancellation token</param>
    private async Task UploadFileToCloudAsync(
        string storageId,
        string filePath,
        string requestId,
        CancellationToken ct)
    {
        // parse OSS object info out of the storageId
        var objectComponents = OssObjectParser.Parse(new Uri(storageId));

        // The bucket and key parsed from the storage id decide where the bytes land. The storage
        // id therefore has to be an absolute URI, or the Uri constructor throws.
        await _fileTransferClient.UploadFileAsync(objectComponents.Bucket, objectComponents.Key, filePath, requestId, ct)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Create relationship object for file reference
    /// </summary>
    /// <param name="parentVersionId">Parent version Id. Can be null</param>
    /// <param name="fileRefId">Reference to the file to create the relationship to</param>
    /// <returns>Returns relationship object</returns>
    private static Relationship CreateRelationshipObject(
        string? parentVersionId, IFileSystemReference fileRefId)
    {
        // A referenced file must carry a version id in its metadata, otherwise the relationship
        // cannot be built and the whole upload call fails.
        var fileMetaData = Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(
            L2FSMetaData.DeserializeFileData(MetaData.Deserialize(fileRefId.FileSystemId.MetaData)).VersionId, "VersionId", nameof(CreateRelationshipObject));
        GetReferenceInfo(fileRefId, out RelationshipType relationshipType, out string referenceId);
        return new Relationship(parentVersionId, fileMetaData, relationshipType, referenceId);
    }

    /// <summary>
    /// Create relationship object for the parent file reference object
    /// </summary>
    /// <param name="parentId">File reference for the parent file</param>
    /// <param name="childVersionId">Version Id of the child version object</param>
    /// <returns>Returns relationship object</returns>
    private static Relationship CreateCircularRelationshipObject(
        IFileSystemReference parentId, string childVersionId)
    {
        // Unlike child references, a null version id is not rejected here and is passed on as the
        // relationship parent.
        var fileMetaData = L2FSMetaData.DeserializeFileData(MetaData.Deserialize(parentId.FileSystemId.MetaData));
        GetReferenceInfo(parentId, out RelationshipType relationshipType, out string referenceId);
        return new Relationship(fileMetaData.VersionId, childVersionId, relationshipType, referenceId);
    }

    /// <summary>
    /// Get relationship type and reference Id from the file reference object.
    /// </summary>
    /// <param name="file">File reference</param>
    /// <param name="relationshipType">Relationship type extracted from file reference metatadata</param>
    /// <param name="referenceId">Reference Id extracted from file reference metatadata</param>
    private static void GetReferenceInfo(IFileSystemReference file, out RelationshipType relationshipType, out string referenceId)
    {
        var fileMetadata = file.ReferenceData.Metadata;
        // A missing flag, or a value that is not a bool, counts as false, which makes the
        // reference an xref child.
        var isDrawing = fileMetadata.FirstOrDefault(predicate: (y) =>
                        y.Key == FileReferenceMetaDataConstants.IsDrawingReferenceProp)
                       .Value as bool? ?? false;
        relationshipType = isDrawing
            ? RelationshipType.DERIVED
            : RelationshipType.XREF;
        // Single throws unless the reference metadata holds exactly one reference id entry, so a
        // missing or duplicated entry aborts relationship creation.
        referenceId = (string)fileMetadata.Single(
            predicate: (y) => y.Key == FileReferenceMetaDataConstants.ReferenceIdProp).Value;
    }

    /// <summary>
    /// Create relationships group by group
    /// </summary>
    /// <param name="context">L2FS context</param>
    /// <param name="relationshipGroups">Groups of relationship objects, each group created with one request</param>
    /// <param name="requestIdBuilder">Builder to add service name while building Request Id</param>
    /// <param name="ct">CancellationToken to cancel the operation</param>
    private async Task CreateRelationshipsAsync(L2FSContext context,
        IEnumerable<IEnumerable<Relationship>> relationshipGroups,
        IRequestIdBuilder requestIdBuilder,
        CancellationToken ct)
    {
        // Groups are sent one after another, one request each, and each request gets a fresh
        // request id. A failure partway through leaves the earlier groups already created.
        foreach (var relationshipGroup in relationshipGroups)
        {
            await _l2fsClient.CreateRelationshipsAsync(new CreateRelationshipsRequest(context,
                relationshipGroup,
                requestIdBuilder.Build()), ct).ConfigureAwait(false);
        }
    }
}
