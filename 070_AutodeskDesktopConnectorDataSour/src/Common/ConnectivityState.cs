namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>Whether the host is online; the values are those of the provider view.</summary>
    public enum ConnectivityState
    {
        Online = 0,
        Offline = 1,
    }
}
