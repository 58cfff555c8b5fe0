namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>File operations a target folder accepts; the values are those of the provider view.</summary>
    [System.Flags]
    public enum FileOperation
    {
        None = 0,
        Move = 1,
        Copy = 2,
    }
}
