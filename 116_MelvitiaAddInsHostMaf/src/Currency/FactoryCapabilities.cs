using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.AddIns.Host.Maf.Currency
{
    /// <summary>
    /// Copies a factory's capabilities from the host view.
    /// </summary>
    internal class FactoryCapabilities : IFactoryCapabilities
    {
        internal FactoryCapabilities(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.FactoryCapabilities hostView)
        {
            AppearInConnectToMenu = hostView.AppearInConnectToMenu;
            UseCustomTrayMenus = hostView.UseCustomTrayMenus;
            UsesSingleSignOn = hostView.UsesSingleSignOn;
            SupportsFixedDrives = hostView.SupportsFixedDrives;
        }

        public bool AppearInConnectToMenu { get; }

        public bool UseCustomTrayMenus { get; }

        public bool UsesSingleSignOn { get; }

        public bool SupportsFixedDrives { get; }
    }
}
