/*
 * Supplies file reference service configuration for the current provider. It either fetches the
 * stored configuration from the add-in configuration service by the provider's unique id, or
 * returns the provider's own built-in default. Both methods read the provider context at call
 * time, so they reflect whatever configuration it holds then.
 */
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// ConfigurationService provides configurations to specific Settings.
    /// </summary>
    internal sealed class ConfigurationService : IConfigurationService
    {
        JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService;
        private IProviderContext ProviderContext;

        public ConfigurationService(AddIns.Contracts.IConfigurationService addInConfigurationService, IProviderContext providerContext)
        {
            this.addInConfigurationService = addInConfigurationService;
            this.ProviderContext = providerContext;
        }

        #region public Methods

        /// <summary>
        /// Gets the FileReferenceService Configuration.
        /// </summary>
        /// <returns></returns>
        public AddIns.Contracts.IFileReferenceServiceConfiguration GetFileRefServiceConfiguration()
        {
            System.Guid uniqueId = this.ProviderContext.FileOperationProviderConfiguration.UniqueId;
            return this.addInConfigurationService.GetFileRefServiceConfiguration(uniqueId);
        }

        /// <summary>
        /// Gets the default FileReferenceService Configuration.
        /// </summary>
        /// <returns></returns>
        public AddIns.Contracts.IFileReferenceServiceConfiguration GetFileRefServiceDefaultConfiguration()
        {
            // The default bypasses the add-in service and returns the value held on the provider's
            // configuration object itself.
            return this.ProviderContext.FileOperationProviderConfiguration.FileReferenceServiceConfiguration;
        }

        #endregion public Methods
    }
}
