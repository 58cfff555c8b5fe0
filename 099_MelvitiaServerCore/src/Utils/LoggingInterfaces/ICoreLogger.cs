namespace Melvitia.Server.Core.Utils.LoggingInterfaces
{
    public interface ICoreLogger
    {
    }
}
