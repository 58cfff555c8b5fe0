using Autodesk.DesktopConnector.DataSources.API.Common;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceFactory
{
    /// <summary>Describes general information about the associated service.</summary>
    public class FactoryInformation
    {
        /// <summary>Initializes a new <see cref="FactoryInformation" /> instance.</summary>
        /// <param name="displayName">Display name of the service.</param>
        /// <param name="description">Description of the service.</param>
        /// <param name="defaultIcon">Default service icon.</param>
        /// <param name="dataSourceType">Data source type of the service.</param>
        /// <param name="uniqueId">Unique identifier of the service.</param>
        /// <param name="associatedOfflineUniqueId">Unique identifier of the offline service associated with the service.</param>
        /// <param name="capabilities">Information about service capabilities.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FactoryInformation(string displayName, string description, Icon defaultIcon, string dataSourceType, Guid uniqueId, Guid associatedOfflineUniqueId, FactoryCapabilities capabilities)
        {
            DisplayName = displayName;
            Description = description;
            DefaultIcon = defaultIcon;
            DataSourceType = dataSourceType;
            UniqueId = uniqueId;
            AssociatedOfflineUniqueId = associatedOfflineUniqueId;
            Capabilities = capabilities;
            // GetCallingAssembly is the assembly that constructs this instance, which is the plug-in.
            // When reached through the short constructor, that constructor sets the value again.
            ConnectorLocation = Assembly.GetCallingAssembly().Location;
        }

        /// <summary>Initializes a new <see cref="FactoryInformation" /> instance.</summary>
        /// <param name="displayName">Display name of the service.</param>
        /// <param name="description">Description of the service.</param>
        /// <param name="dataSourceType">Data source type of the service.</param>
        /// <param name="uniqueId">Unique identifier of the service.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FactoryInformation(string displayName, string description, string dataSourceType, Guid uniqueId) : this(displayName, description, (Icon)null, dataSourceType, uniqueId, Guid.Empty, new FactoryCapabilities())
        {
            ConnectorLocation = Assembly.GetCallingAssembly().Location;
        }

        /// <summary>Converts to provider view.</summary>
        /// <returns>A <see cref="Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FactoryInformation"/> object.</returns>
        internal Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FactoryInformation ToProviderView()
        {
            // Capabilities must be non-null or this throws. DefaultIcon may be null through the
            // short constructor, so its ToProviderView is an extension call that receives null in
            // that case.
            return new Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.FactoryInformation(
                displayName: DisplayName,
                description: Description,
                defaultIcon: DefaultIcon.ToProviderView(),
                dataSourceType: DataSourceType,
                uniqueId: UniqueId,
                associatedOfflineUniqueId: AssociatedOfflineUniqueId,
                capabilities: Capabilities.ToProviderView(),
                connectorLocation: ConnectorLocation);
        }

        /// <summary>Service display name.</summary>
        /// <value>The service's name to display to the user.</value>
        public string DisplayName { get; set; }

        /// <summary>Service description.</summary>
        /// <value>The service's description to display to the user.</value>
        public string Description { get; set; }

        /// <summary>Default service icon</summary>
        /// <value>The service's default icon to display to the user.</value>
        public Icon DefaultIcon { get; set; }

        /// <summary>Service data type.</summary>
        /// <value>A string containing the service's data type.</value>
        public string DataSourceType { get; set; }

        /// <summary>Service unique identifier.</summary>
        /// <value>The service's unique identifier.</value>
        public Guid UniqueId { get; set; }

        /// <summary>Service offline unique identifier.</summary>
        /// <value>The unique identifier for a same service, but working in offline mode.</value>
        public Guid AssociatedOfflineUniqueId { get; set; }

        /// <summary>Specifies the capabilities that the service chooses to implement.</summary>
        /// <value>A <see cref="FactoryCapabilities" /> object.</value>
        public FactoryCapabilities Capabilities { get; set; }

        /// <summary>Location of the file implementing the factory.</summary>
        /// <value>A string with the location of the assembly that created this instance.</value>
        public string ConnectorLocation { get; private set; }
    }
}
