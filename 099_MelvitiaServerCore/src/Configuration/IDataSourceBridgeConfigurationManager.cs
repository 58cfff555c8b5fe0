using System.Collections.Generic;
using Melvitia.Server.Core.Configuration;

namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// Interface responsible for loading and saving the data source bridge configuration.
    /// </summary>
    internal interface IDataSourceBridgeConfigurationManager
    {
        /// <summary>
        /// Loads data source bridge configuration for MYPC views
        /// </summary>
        IEnumerable<DataSourceBridge> LoadDataSourceBridgeConfiguration();

        /// <summary>
        /// Saves data source bridge configuration for MYPC views
        /// </summary>
        void SaveDataSourceBridgeConfiguration(IEnumerable<DataSourceBridge> bridges);
    }
}
