/*
 * Bundles the folder, document and permission sync statuses into one record; HasOverwrite is true
 * when either the folder status or the document status asks for an overwrite.
 */
namespace Melvitia.RemoteFileSystem.Forma;

internal sealed record SyncStatuses(
    ISyncStatus FolderStatus,
    ISyncStatus DocumentStatus,
    IPermissionsSyncStatus PermissionsStatus)
    : ISyncStatuses
{
    public bool HasOverwrite => FolderStatus.Overwrite || DocumentStatus.Overwrite;

    public static SyncStatuses CreateDefault(string folderToken, string documentToken)
        => new (SyncStatus.CreateDefault(folderToken), SyncStatus.CreateDefault(documentToken), null!);
}
