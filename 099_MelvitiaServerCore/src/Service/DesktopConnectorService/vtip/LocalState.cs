namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public enum LocalState
    {
        New,
        Cached,
        NotCached,
        NotApplicable
    }
}
