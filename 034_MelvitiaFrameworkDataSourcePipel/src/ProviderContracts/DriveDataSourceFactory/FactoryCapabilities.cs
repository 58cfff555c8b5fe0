using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Flags a provider factory declares to the host. There is no Equals override, so comparison
    /// uses the default struct field-by-field comparison.
    /// </summary>
    [Serializable]
    public struct FactoryCapabilities
    {
        /// <summary>
        /// Dertermines if the provider should show up as a connect to command
        /// on the workspace ribbon tab.
        /// </summary>
        public bool AppearInConnectToMenu { get; set; }

        /// <summary>
        /// Dertermines if the provider will be using custom tray menu items.
        /// When true, the factory can provide custom tray menu items.
        /// when false, the sync launch definitions defined in the core
        /// will be used.
        /// </summary>
        public bool UseCustomTrayMenus { get; set; }

        /// <summary>
        /// Determies if the provider integrates with single sign on (source account-manager)
        /// </summary>
        public bool UsesSingleSignOn { get; set; }

        /// <summary>
        /// Denotes support for new Supports Fixed Drives capability
        /// </summary>
        public bool SupportsFixedDrives { get; set; }

        /// <summary>
        /// Four positional bools in the same order as the properties; swapping two still compiles.
        /// </summary>
        public FactoryCapabilities(
            bool appearInConnectToMenu,
            bool useCustomTrayMenus,
            bool usesSingleSignOn,
            bool supportsFixedDrives)
        {
            this.AppearInConnectToMenu = appearInConnectToMenu;
            this.UseCustomTrayMenus = useCustomTrayMenus;
            this.UsesSingleSignOn = usesSingleSignOn;
            this.SupportsFixedDrives = supportsFixedDrives;
        }
    }
}
