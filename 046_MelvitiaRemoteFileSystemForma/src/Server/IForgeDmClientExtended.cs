using Autodesk.Forge.Dm.Client.Entities;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Forge.Dm.Client;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Autodesk.Forge.Dm.Client.Entities.Requests;
using Autodesk.Forge.Dm.Client.Entities.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync;

namespace Melvitia.RemoteFileSystem.Forma.Server;

/// <summary>The data-management calls of a Forma drive, in the drive's own terms (remote files and folders).</summary>
internal interface IForgeDmClientExtended
{
    Task<IEnumerable<RemoteFolder>> GetHubsAsync(IRequestContext context, FileSystemId rootFolderId, CancellationToken ct);

    Task<IEnumerable<RemoteFolder>> GetHubProjectsAsync(IRequestContext context, IFileSystemId hubId, ILogger logger, CancellationToken ct);

    Task<GetProjectResponse> GetProjectAsync(IRequestContext context, IFileSystemId itemId, CancellationToken ct);

    Task<RemoteFile> GetFileAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct);

    Task<RemoteFile> GetFileAsync(IRequestContext context, string hubId, string projectId, string itemUrn, CancellationToken ct);

    Task<GetItemResponse> GetRawFileAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct);

    Task<CreateStorageResponse> CreateFileVersionStorageAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct);

    Task<CreateStorageResponse> CreateInitialVersionStorageAsync(IRequestContext context, IFileSystemId folderId, FileSystemName fileName, CancellationToken ct);

    Task<RemoteFile> CreateVersionAsync(IRequestContext requestContext, FileSystemId existingFileId, string storageUrn, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, CancellationToken ct);

    Task<RemoteFile> CreateItemAsync(IRequestContext context, IFileSystemId parentFolderId, FileSystemName fileName, string storageUrn, IEnumerable<IFileSystemReference> referencedFileIds, IEnumerable<IFileSystemReference> circularReferenceParentFileIds, CancellationToken ct);

    Task<RemoteFolder> CreateFolderAsync(IRequestContext context, IFileSystemId parentFolderId, FileSystemName folderName, CancellationToken ct);

    Task<RemoteFile> PatchVersionAsync(IRequestContext context, FileSystemId fileId, FileSystemName newFileName, CancellationToken ct);

    Task<RemoteFile> MoveItemAsync(IRequestContext context, FileSystemId fileId, IFileSystemId targetFolderId, CancellationToken ct);

    Task<RemoteFolder> PatchFolderAsync(IRequestContext context, FileSystemId folderId, IFileSystemId targetFolderId, FileSystemName folderName, CancellationToken ct);

    Task<RemoteFolder> GetFolderAsync(IRequestContext context, FileSystemId folderId, CancellationToken ct);

    Task<RemoteFolder> GetFolderAsync(IRequestContext context, string hubId, string projectId, string folderUrn, CancellationToken ct);

    Task<RemoteFolder> MoveFolderAsync(IRequestContext context, FileSystemId folderId, IFileSystemId targetFolderId, CancellationToken ct);

    Task DeleteFileAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct);

    Task DeleteFolderAsync(IRequestContext context, FileSystemId folderId, CancellationToken ct);

    Task<RemoteFile> ReserveItemAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct);

    Task<RemoteFile> UnReserveItemAsync(IRequestContext context, FileSystemId fileId, CancellationToken ct);

    Task<IReadOnlyList<IReferencedRemoteFile>> GetReferencedItemsAsync(IRequestContext context, IFileSystemId fileId, ILogger logger, CancellationToken ct);

    Task<string> GetProjectRootFolderUrnAsync(string hubId, string projectId, CancellationToken ct);
}
