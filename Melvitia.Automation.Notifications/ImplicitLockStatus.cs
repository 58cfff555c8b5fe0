namespace Melvitia.Automation.Notifications
{
    /// <summary>A step of implicit locking, as reported to automation.</summary>
    public enum ImplicitLockStatus
    {
        NotLocked,
        MonitoredAccess,
        ObtainAttempted,
        ImplicitlyLocked,
        ReleaseAttempted,
        ImplicitlyUnlocked,
    }
}
