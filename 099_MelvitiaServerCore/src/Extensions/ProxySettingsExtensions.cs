/*
 * Converts the utilities proxy configuration into the host view ProxySettings, translating the
 * proxy type and passing host and port through unchanged.
 */
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities.Net;
using ProxyType = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProxyType;

namespace Melvitia.Server.Core.Extensions
{
    internal static class ProxySettingsExtensions
    {
        internal static ProxySettings ToHostViewProxySettings(this ProxyConfiguration proxyConfig)
        {
            if (proxyConfig == null)
            {
                // A null configuration means no proxy, with an empty host and port 0.
                return new ProxySettings(ProxyType.None, "", 0);
            }

            // Defaults to Windows, so a source type outside the three cases below also ends up as
            // Windows.
            ProxyType proxyType = ProxyType.Windows;
            switch (proxyConfig.ProxyType)
            {
                case Common.Utilities.Net.ProxyType.System: proxyType = ProxyType.Windows; break;
                case Common.Utilities.Net.ProxyType.None: proxyType = ProxyType.None; break;
                case Common.Utilities.Net.ProxyType.Custom: proxyType = ProxyType.Manual; break;
            }
            return new ProxySettings(
                    proxyType,
                    proxyConfig.Host,
                    proxyConfig.Port);
        }
    }
}
