using System;
using System.AddIn.Pipeline;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSourceFactory
{
    /// <summary>
    /// Describes a provider factory to the host. UniqueId is what the host uses to save and reload
    /// data source configurations, so changing it for an existing factory breaks stored
    /// configurations.
    /// </summary>
    [Serializable]
    public struct FactoryInformation
    {
        /// <summary>
        /// Name of the factory as shown to users.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the Factory Description
        /// This is used for external data source providers as the common
        /// means to indicate a data source has been provided by another vendor.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The factory's default icon
        /// </summary>
        public Icon.IIconContract DefaultIcon { get; set; }

        /// <summary>
        /// Gets a unique Id for the factory. This ID is used by the Core for saving and loading data source
        /// configurations.
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// A value using DriveTypeIdentification
        /// For example, Sp, Tf, Sm, Network or Local
        /// </summary>
        public string DataSourceType { get; set; }

        /// <summary>
        /// If not Guid.Empty, this is unique Id a corresponding offline/cache data source.
        /// This will be used by Workspace to create offline instances for specific
        /// data sources upon connecting.
        /// </summary>
        public Guid AssociatedOfflineUniqueId { get; set; }

        /// <summary>
        /// Dertermines the capabilities
        /// </summary>
        public FactoryCapabilities Capabilities { get; set; }

        /// <summary>
        /// Gets the file name of the py assembly .
        /// Ex. MelvitiaPyDumb.py.dll
        /// </summary>
        public string ConnectorLocation { get; set; }

        #region Constructor

        /// <summary>
        /// Parameter order differs from assignment order: dataSourceType comes before uniqueId in
        /// the parameter list. There is no Equals override, so default struct comparison applies.
        /// </summary>
        public FactoryInformation(
            string displayName,
            string description,
            Icon.IIconContract defaultIcon,
            string dataSourceType,
            Guid uniqueId,
            Guid associatedOfflineUniqueId,
            FactoryCapabilities capabilities,
            string connectorLocation)
        {
            this.DisplayName = displayName;
            this.DataSourceType = dataSourceType;
            this.Description = description;
            this.DefaultIcon = defaultIcon;
            this.UniqueId = uniqueId;
            this.AssociatedOfflineUniqueId = associatedOfflineUniqueId;
            this.Capabilities = capabilities;
            this.ConnectorLocation = connectorLocation;
        }

        #endregion
    }
}
