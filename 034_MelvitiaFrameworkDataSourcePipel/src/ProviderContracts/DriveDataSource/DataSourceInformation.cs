using System;

namespace Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts.ProviderContracts.DriveDataSource
{
    /// <summary>Contract for the information about the DataSource.</summary>
    [Serializable]
    public struct DataSourceInformation
    {
        /// <summary>Constructor for DataSourceInformation.</summary>
        public DataSourceInformation(ItemContract root, DataSourceCapabilities capabilities) : this()
        {
            // Root is the top item of the data source, and Capabilities describes what the source
            // supports.
            this.Root = root;
            this.Capabilities = capabilities;
        }

        /// <summary>
        /// Root for DataSourceInformation.
        /// </summary>
        public ItemContract Root { get; set; }

        /// <summary>
        /// Capabilities for DataSourceInformation.
        /// </summary>
        public DataSourceCapabilities Capabilities { get; set; }
    }
}
