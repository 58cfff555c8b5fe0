/*
 * Pairs the folder and document sync statuses. HasOverwrite is true when either one reports
 * Overwrite, and CreateDefault builds both from bare tokens with every flag false.
 */
namespace Melvitia.RemoteFileSystem.AccDocs.FileSync;

internal sealed record SyncStatuses(ISyncStatus FolderStatus, ISyncStatus DocumentStatus) : ISyncStatuses
{
    public bool HasOverwrite => FolderStatus.Overwrite || DocumentStatus.Overwrite;

    public static SyncStatuses CreateDefault(string? folderToken, string? documentToken)
    {
        return new SyncStatuses(SyncStatus.CreateDefault(folderToken), SyncStatus.CreateDefault(documentToken));
    }
}
