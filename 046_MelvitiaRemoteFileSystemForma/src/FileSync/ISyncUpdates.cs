/*
 * Folder and document updates of one sync, with an outcome of updates or reset and a resubscribe
 * flag.
 */
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using Autodesk.HttpClient.Forma.Responses;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal interface ISyncUpdates
    {
        SyncUpdateResult UpdateResult { get; }
        ISyncUpdate<IFolderResponse> FolderSyncUpdate { get; }
        ISyncUpdate<IDocumentResponse> DocumentSyncUpdate { get; }
        bool RequiresResubscribeFromProjectFilesDeletion { get; }
    }
}
