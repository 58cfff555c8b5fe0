namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Whether and by whom a file is locked.</summary>
    public enum LockState
    {
        LockingNotSupported,
        Unknown,
        NotLocked,
        LockedByMe,
        LockedByOther,
    }
}
