namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>How the two data sources of a bridge call relate; the values are those of the provider view.</summary>
    public enum DataSourceRelationship
    {
        SourceIsWorkspaceForDestination,
        DestinationIsWorkspaceForSource,
        Peers,
    }
}
