namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    public enum ProxyType
    {
        None,
        Windows,
        Manual,
    }
}
