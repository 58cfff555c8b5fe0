namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal interface IDesktopConnectorServiceInternal : IDesktopConnectorService
    {
    }
}
