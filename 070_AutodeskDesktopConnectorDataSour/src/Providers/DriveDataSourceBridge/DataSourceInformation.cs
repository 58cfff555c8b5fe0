using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using System;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSourceBridge
{
    /// <summary>Describes information about a data source.</summary>
    public struct DataSourceInformation
    {
        /// <summary>Creates a new instance.</summary>
        /// <param name="dataSourceInformation">The structure containing general information about the data source.</param>
        internal DataSourceInformation(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.Bridges.BridgeProviderInformation dataSourceInformation)
            : this()
        {
            Name = dataSourceInformation.Name;
            Version = dataSourceInformation.Version;
            // Capabilities are wrapped into the API type at construction, so later changes on the
            // host side are not reflected.
            Capabilities = new DataSourceCapabilities(dataSourceInformation.Capabilities);
        }

        /// <summary>Gets the data source name.</summary>
        /// <value>A string with the data source name.</value>
        public string Name { get; private set; }

        /// <summary>Gets the data source version.</summary>
        /// <value>A string with the data source version.</value>
        public string Version { get; private set; }

        /// <summary>Gets the data source capabilities.</summary>
        /// <value>A <see cref="Providers.DriveDataSource.DataSourceCapabilities" /> object.</value>
        public DataSourceCapabilities Capabilities { get; private set; }
    }
}
