namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public enum LockState
    {
        LockingNotSupported,
        Unknown,
        NotLocked,
        LockedByMe,
        LockedByOther
    }
}
