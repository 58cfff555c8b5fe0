namespace Melvitia.DesktopConnectorAPIClient
{
    /// <summary>Opens a connection to the desktop connector's API.</summary>
    public interface IDesktopConnectorServiceFactory
    {
        IDesktopConnectorService Create();
    }
}
