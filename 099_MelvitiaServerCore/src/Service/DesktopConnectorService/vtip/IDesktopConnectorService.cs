namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public interface IDesktopConnectorService
    {
    }
}
