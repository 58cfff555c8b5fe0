namespace Melvitia.Server.Core.Host.Interfaces
{
    public interface INativeMethodHelper
    {
    }
}
