using System;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    /// <summary>Describes general associated service capabilities.</summary>
    public class FactoryCapabilities
    {
        /// <summary>Initializes a new <see cref="FactoryCapabilities" /> instance.</summary>
        public FactoryCapabilities()
        {
            // These defaults are what the four-argument FactoryInformation constructor uses. The
            // service appears in the Connect To menu, and every optional feature is off.
            AppearInConnectToMenu = true;
            UseCustomTrayMenus = false;
            UsesSingleSignOn = false;
            SupportsFixedDrives = false;
        }

        /// <summary>Converts to provider view.</summary>
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FactoryCapabilities ToProviderView()
        {
            // Named arguments tie each flag to its host parameter, so reordering the flags cannot
            // swap two booleans.
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FactoryCapabilities(
                appearInConnectToMenu: AppearInConnectToMenu,
                useCustomTrayMenus: UseCustomTrayMenus,
                usesSingleSignOn: UsesSingleSignOn,
                supportsFixedDrives: SupportsFixedDrives);
        }

        /// <summary>Indicates if the service should be shown on the “Connect To...” menu, that appears next to the host-local drives in the host's user interface.</summary>
        /// <value>Boolean that indicates if the service should be shown on the “Connect To...” menu, that appears next to the host-local drives in the host's user interface.</value>
        public bool AppearInConnectToMenu { get; set; }

        /// <summary>Indicates if the service should be shown on the tray icon's context menu.</summary>
        /// <value>Boolean that indicates if the service should be shown on the tray icon's context menu.</value>
        public bool UseCustomTrayMenus { get; set; }

        /// <summary>Indicates if the service supports single sign-on.</summary>
        /// <value>Boolean that indicates if the service supports single sign-on.</value>
        public bool UsesSingleSignOn { get; set; }

        /// <summary>Indicates if the service supports fixed drives.</summary>
        /// <value>Boolean that indicates if the service supports fixed drives.</value>
        public bool SupportsFixedDrives { get; set; }
    }
}
