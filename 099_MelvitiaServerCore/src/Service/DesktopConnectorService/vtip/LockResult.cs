namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public enum LockResult
    {
        Success,
        FileLockedByAnotherUser,
        LockNotSupported,
        LockRequired,
        Failure,
        BlockedByPendingAction,
        DoesNotExist
    }
}
