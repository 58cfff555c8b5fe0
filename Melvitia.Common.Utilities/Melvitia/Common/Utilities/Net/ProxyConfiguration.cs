namespace Melvitia.Common.Utilities.Net;

public sealed class ProxyConfiguration
{
    public ProxyConfiguration(ProxyType proxyType, string host, int port)
    {
        ProxyType = proxyType;
        Host = host ?? string.Empty;
        Port = port;
    }

    public ProxyType ProxyType { get; }

    public string Host { get; }

    public int Port { get; }
}
