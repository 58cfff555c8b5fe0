using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Common
{
    /// <summary>The proxy the host uses, as the provider sees it.</summary>
    public class ProxySettings
    {
        internal ProxySettings(ProviderViews.ProxySettings proxySettings)
        {
            ProxyType = (ProxyType)proxySettings.ProxyType;
            Host = proxySettings.Host;
            Port = proxySettings.Port;
        }

        public ProxyType ProxyType { get; }

        public string Host { get; }

        public int Port { get; }
    }
}
