namespace Melvitia.RemoteFileSystem.Forma.FileSync;

using Autodesk.HttpClient.Forma.Responses;

using Melvitia.RemoteFileSystem.Forma.FileSync.Models;

/// <summary>
/// Includes an outcome and other meta data associated with a document or folder sync.
/// </summary>
/// <param name="UpdateResult"> An enum indicating the overall outcome of the sync operation. </param>
/// <param name="FolderSyncUpdate"> Associates all of the data pertaining to a particular object collection/source, namely folders. </param>
/// <param name="DocumentSyncUpdate"> Associates all of the data pertaining to a particular object collection/source, namely documents. </param>
/// <param name="RequiresResubscribeFromProjectFilesDeletion">
/// Indicates that the "Project Files" top-level folder itself was deleted during the operation. 
/// When true, Forma should resubscribe to that folder so a new sync cursor is acquired.
/// </param>
internal sealed record SyncUpdates(SyncUpdateResult UpdateResult, ISyncUpdate<IFolderResponse> FolderSyncUpdate, ISyncUpdate<IDocumentResponse> DocumentSyncUpdate, bool RequiresResubscribeFromProjectFilesDeletion) : ISyncUpdates;
