using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// The configuration interface of one <see cref="IFilePropertyService"/>. The configuration 
    /// is always loaded without creation a provider instance.
    /// </summary>
    public interface IFilePropertyServiceCustomConfiguration : ICustomConfiguration, IContract {
        /// <summary>
        /// List property filters to use during the read and insert of the file properties
        /// </summary>
		BlockPropertyCfg BlockPropertyConfiguration
        {
            // The setter lets the host replace the block list, for instance before
            // UpdateCustomConfiguration.
            get;
            set;
        }
	}
}
