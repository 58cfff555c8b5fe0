/*
 * A disposable helper over the sync API. GetSyncStatusesAsync gathers folder, document and
 * permission statuses in one call. Each other method returns that stream's responses as a
 * sequence, begun from the given token. ISyncClientApi, by contrast, returns a single response for
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface ISyncClientApiHelper : IDisposable
    {
        Task<ISyncStatuses> GetSyncStatusesAsync(
            string folderSyncToken,
            string documentSyncToken,
            string permissionsSyncToken,
            CancellationToken cancellationToken);

        Task<IEnumerable<IDataSyncResponse<IFolderResponse>>> GetFolderSyncResponsesAsync(
            string initialSyncToken,
            CancellationToken cancellationToken);

        Task<IEnumerable<IDataSyncResponse<Autodesk.HttpClient.Forma.Responses.IDocumentResponse>>> GetDocumentSyncResponsesAsync(
            string initialSyncToken,
            CancellationToken cancellationToken);

        Task<IEnumerable<IDataSyncResponse<IPermissionResponse>>> GetFolderPermissionSyncResponseAsync(
            string syncToken,
            CancellationToken cancellationToken);
    }
}
