using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// The context passed by the host to initialize a provider. It provides references to the host's
    /// services and configurations.
    /// </summary>
    [AddInContract]
    public interface IInitializationContext : IContract {
        /// <summary>
        /// Gets the logger of the host.
        /// </summary>
        ILogger Logger { get; }

        /// <summary>
        /// Gets the custom configuration.
        /// </summary>
        ICustomConfiguration CustomConfiguration { get; }

        /// <summary>
        /// Gets the configuration service of the host.
        /// </summary>
        IConfigurationService ConfigurationService { get; }
    }
}
