namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector.Identity
{
    /// <summary>Which disk data source lists a folder: a plain folder, the offline cache or a drive's workspace.</summary>
    internal enum DiskConnectorType
    {
        Normal,
        Offline,
        Workspace = Normal,
    }
}
