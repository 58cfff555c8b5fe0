using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// The configuration interface of one <see cref="IFilePropertyService"/>. The configuration for
    /// the references is always loaded without creation a provider instance. Be prepared that a provider
    /// is crashing while you request the configuration.
    /// </summary>
    public interface IFilePropertyServiceConfiguration : IFileServiceConfiguration, IContract {
        /// <summary>
        /// Indicates if the provider property service supports custom configuration.
        /// </summary>
        BoolCfg SupportCustomConfiguration {
            // A BoolCfg, so its options can pin the value, e.g. options of only false.
            get;
        }        
    }
}
