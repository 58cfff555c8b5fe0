namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>What a bridge is asked to take part in; the values are those of the provider view.</summary>
    public enum BridgeOperation
    {
        Upload,
        GetLocalState,
    }
}
