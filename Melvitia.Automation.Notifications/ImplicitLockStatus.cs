namespace Melvitia.Automation.Notifications
{
    /// <summary>A step of implicit locking, as reported to automation.</summary>
    public enum ImplicitLockStatus
    {
        NotLocked,
        MonitoredAccess = NotLocked,
        ObtainAttempted,
        ImplicitlyLocked = ObtainAttempted,
        ReleaseAttempted,
        ImplicitlyUnlocked = ReleaseAttempted,
    }
}
