namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public enum Result
    {
        Success = 1,
        NotLoggedIn = 2,
        DriveNotMountedInFinder = 3,
        DriveOffline = 4,
        DriveNotFound = 5,
        ItemNotFound = 6,
        Unknown = 7,
        NotSupported = 8,
        NotFound = 9,
        Failure = 10
    }
}
