namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    /// <summary>
    /// Data contract namespace of the version-independent service contracts, after the versioned ones
    /// (http://schemas.autodesk.com/ws/DesktopConnectorService/v7, ...).
    /// </summary>
    internal static class Constants
    {
        public const string Namespace = "http://schemas.vendor.example/ws/DesktopConnectorService/v1";
    }
}
