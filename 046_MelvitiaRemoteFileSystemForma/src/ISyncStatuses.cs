/*
 * Folder, document and permission statuses from one check, plus an overwrite flag.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface ISyncStatuses
    {
        ISyncStatus FolderStatus { get; }
        ISyncStatus DocumentStatus { get; }
        IPermissionsSyncStatus PermissionsStatus { get; }
        bool HasOverwrite { get; }
    }
}
