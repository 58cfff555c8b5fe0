namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>The state of a workspace copy against the primary item; the values are those of the provider view.</summary>
    public enum LocalState
    {
        New,
        Stale,
        Modified,
        Cached,
        NotCached,
        Error,
        Conflict,
        NotApplicable,
        NonNewFolder,
    }
}
