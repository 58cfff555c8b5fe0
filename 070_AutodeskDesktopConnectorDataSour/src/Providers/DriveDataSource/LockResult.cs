namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>The outcome of locking or unlocking a file.</summary>
    public enum LockResult
    {
        Success,
        FileLockedByAnotherUser,
        LockNotSupported,
        LockRequired,
        Failure,
    }
}
