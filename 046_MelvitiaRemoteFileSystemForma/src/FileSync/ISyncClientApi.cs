/*
 * A disposable client that makes single sync calls. Each fetch takes one sync token and returns
 * one response for folders, documents or folder permissions. GetSyncStatusAsync checks the folder
 * token, the document token and the optional permissions token together.
 */
using System;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using System.Threading.Tasks;
using System.Threading;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal interface ISyncClientApi : IDisposable
    {
        Task<IDataSyncResponse<IFolderResponse>> GetFolderSyncResponseAsync(string folderSyncToken, CancellationToken cancellationToken);
        Task<IDataSyncResponse<Autodesk.HttpClient.Forma.Responses.IDocumentResponse>> GetDocumentSyncResponseAsync(string documentSyncToken, CancellationToken cancellationToken);
        Task<IDataSyncStatusResponse> GetSyncStatusAsync(
            string folderSyncToken,
            string documentSyncToken,
            string? permissionsSyncToken,
            CancellationToken cancellationToken);

        Task<IDataSyncResponse<IPermissionResponse>> GetFolderPermissionSyncResponseAsync(
            string permissionSyncToken,
            CancellationToken cancellationToken);
    }
}
