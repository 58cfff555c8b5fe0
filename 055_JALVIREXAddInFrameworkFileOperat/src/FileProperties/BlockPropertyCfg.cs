using System;
using System.AddIn.Contract;
using System.Collections.Generic;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// This struct describes a configuration value that is a list of file properties name to be blocked when reading from the file.
    /// </summary>
    [Serializable]
    public struct BlockPropertyCfg {
        /// <summary>
        /// Construct the instance.
        /// </summary>
        /// <param name="supportsBlockProperty">Indicates if the blocking of properties is supported</param>
        /// <param name="blockFilterNames">List of file property name to be blocked.</param>
        public BlockPropertyCfg(bool supportsBlockProperty = false, IListContract<string> blockFilterNames = null)
            :this() {
            // Both parameters have defaults, so new BlockPropertyCfg() means no blocking and a
            // null name list.
            this.SupportsBlockProperty = supportsBlockProperty;
            this.BlockFilterNames = blockFilterNames;
        }

        /// <summary>
        /// Gets if the provider supports block properties.
        /// </summary>
        public bool SupportsBlockProperty {
            get;
            private set;
        }

        /// <summary>
        /// Gets the collection of custom property configurations
        /// </summary>
        public IListContract<string> BlockFilterNames
        {        
            // The setter is public, so the list can be replaced after construction.
            get;
            set;
        }        
    }
}
