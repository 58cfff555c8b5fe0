using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    /// <summary>
    /// Provides a wrapper implementation of the <see cref="IConfigurationService"/> interface, bridging between different
    /// service contract representations to enable interoperability.
    /// </summary>
    /// <remarks>This wrapper is typically used in scenarios where the system must interact with multiple
    /// implementations of configuration services that expect different interface types. It forwards method calls to the
    /// underlying configuration service, ensuring consistent behavior regardless of the contract used by the consumer.
    /// This class is sealed and intended for internal use within the library to facilitate compatibility between
    /// contract-based and MAF-based configuration service contracts.</remarks>
    internal sealed class ConfigurationServiceWrapper :
        IConfigurationService,
        Contracts.IConfigurationService
    {
        /// <summary>
        /// Only provider file-reference configuration is exposed through this service.
        /// </summary>
        private readonly Contracts.IConfigurationService _configurationService;

        public ConfigurationServiceWrapper(Contracts.IConfigurationService configurationService)
        {
            _configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
        }

        #region IConfigurationService implementation

        public IFileReferenceServiceConfiguration GetFileRefServiceConfiguration(Guid providerId)
        {
            // The service result goes to the converter with no null check, unlike the null-guarded
            // conversions in other wrappers.
            return _configurationService.GetFileRefServiceConfiguration(providerId).ConvertFileReferenceServiceConfigurationToMaf();
        }

        /// <summary>
        /// The contract-typed form returns the service result without conversion.
        /// </summary>
        Contracts.IFileReferenceServiceConfiguration Contracts.IConfigurationService.GetFileRefServiceConfiguration(Guid providerId)
        {
            return _configurationService.GetFileRefServiceConfiguration(providerId);
        }
        #endregion IConfigurationService implementation
    }

    /// <summary>
    /// Wraps the contract custom configuration for the MAF ICustomConfiguration view; its only
    /// member is the provider's configuration file path, forwarded unchanged.
    /// </summary>
    internal sealed class CustomConfigurationWrapper :
        ICustomConfiguration,
        Contracts.ICustomConfiguration
    {
        private readonly Contracts.ICustomConfiguration _configuration;

        public CustomConfigurationWrapper(Contracts.ICustomConfiguration configuration)
        {
            // A null configuration is rejected here, so the forwarded path is always read from a
            // real object.
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public string ProviderCustomConfigurationFilePath => _configuration.ProviderCustomConfigurationFilePath;
    }
}
