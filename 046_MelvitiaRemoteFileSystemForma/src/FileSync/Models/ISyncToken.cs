/*
 * Groups the separate sync tokens for folders, documents and permissions.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    internal interface ISyncToken
    {
        string FoldersSyncToken { get; }
        string DocumentsSyncToken { get; }
        string PermissionsSyncToken { get; }
    }
}
