/*
 * Builds request bodies from sync tokens and per-project URL targets for document, folder, status
 * and folder permission sync. It also exposes the impersonated user and the view-download setting.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    public interface ISyncClientSettings
    {
        string GetSyncPostData(string syncToken);

        string GetSyncStatusPostData(
            string folderSyncToken,
            string docSyncToken,
            string? permissionsSyncToken = null);

        string GetURLTargetForDocSync(string projectId);
        string GetURLTargetForFolderSync(string projectId);
        string GetURLTargetForSyncStatus(string projectId);
        string GetURLForFolderPermission(string projectId);
        string ImpersonatedUserId { get; }
        bool IsViewDownloadEnabled { get; }
    }
}
