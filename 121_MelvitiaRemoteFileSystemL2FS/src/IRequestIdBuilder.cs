/*
 * Set optional connector and service names, then Build returns the request identifier string.
 */
namespace Melvitia.RemoteFileSystem.L2FS
{
    public interface IRequestIdBuilder : Melvitia.RemoteFileSystem.Common.IRequestIdBuilder
    {
        void SetConnectorName(string value);

        void SetServiceName(string value);

        string Build();
    }
}
