using System;
using System.Net;
using System.Net.Http;
using Melvitia.Common.Utilities.Configuration;

namespace Melvitia.Common.Utilities.Net;

/// <summary>
/// Makes the HTTP clients of one product's downloads, going through the proxy that the product is
/// configured for (settings "Proxy.Type", "Proxy.Host", "Proxy.Port"; the system's by default).
/// </summary>
public sealed class ProxyWrapper
{
    private static ProxyConfiguration? _proxyConfiguration;

    public ProxyWrapper(int timeoutSeconds, string productName, string proxyPromptText)
    {
        Timeout = TimeSpan.FromSeconds(timeoutSeconds);
        ProductName = productName;
        ProxyPromptText = proxyPromptText;
    }

    /// <summary>The proxy in use; read once from the settings unless set.</summary>
    public static ProxyConfiguration ProxyConfiguration
    {
        get => _proxyConfiguration ??= ReadConfiguration();
        set => _proxyConfiguration = value;
    }

    public TimeSpan Timeout { get; }

    public string ProductName { get; }

    /// <summary>The text a proxy credentials prompt shows.</summary>
    public string ProxyPromptText { get; }

    public HttpClient CreateHttpClient()
    {
        var configuration = ProxyConfiguration;
        var handler = new HttpClientHandler();
        switch (configuration.ProxyType)
        {
            case ProxyType.None:
                handler.UseProxy = false;
                break;
            case ProxyType.Custom:
                handler.Proxy = new WebProxy(configuration.Host, configuration.Port) { UseDefaultCredentials = true };
                handler.UseProxy = true;
                break;
            default:
                handler.DefaultProxyCredentials = CredentialCache.DefaultCredentials;
                break;
        }

        var client = new HttpClient(handler, true) { Timeout = Timeout };
        client.DefaultRequestHeaders.UserAgent.ParseAdd(Uri.EscapeDataString(ProductName.Replace(" ", string.Empty)));
        return client;
    }

    private static ProxyConfiguration ReadConfiguration()
    {
        var type = ExeConfigurationManager.TryGetAppSetting("Proxy.Type", out ProxyType configured) ? configured : ProxyType.System;
        var port = ExeConfigurationManager.TryGetAppSetting("Proxy.Port", out int p) ? p : 0;
        return new ProxyConfiguration(type, ExeConfigurationManager.GetAppSetting("Proxy.Host") ?? string.Empty, port);
    }
}
