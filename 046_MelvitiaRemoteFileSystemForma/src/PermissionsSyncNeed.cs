/*
 * Whether permissions need syncing: not needed, already current, or refresh.
 */
namespace Melvitia.RemoteFileSystem.Forma
{
    internal enum PermissionsSyncNeed
    {
        None,
        AlreadyCurrent,
        Refresh
    }
}
