/*
 * Combines folder and document sync responses into one ISyncUpdates. Each stream also receives a
 * default sync token alongside its responses.
 */
using System.Collections.Generic;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Autodesk.HttpClient.Forma.Responses;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal interface ISyncUpdateFactory
    {
        ISyncUpdates CreateSyncUpdates(
            IEnumerable<IDataSyncResponse<IFolderResponse>> folderResponses,
            string defaultFolderSyncToken,
            IEnumerable<IDataSyncResponse<IDocumentResponse>> documentResponses,
            string defaultDocumentSyncToken);
    }
}
