namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public enum ImageFormat
    {
        Metafile = 0,
        Png = 1,
        Jpg = 2
    }
}
