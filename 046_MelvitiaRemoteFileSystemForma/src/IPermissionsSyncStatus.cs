/*
 * A sync status for permissions that also carries a sync error.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal interface IPermissionsSyncStatus : ISyncStatus
    {
        ISyncError Error { get; }
    }
}
