using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// Class for ConfigurationService
    /// </summary>
    public class ConfigurationService
    {
        #region Fields

        private IConfigurationService m_ConfigurationService;

        #endregion

        #region Constructor

        /// <summary>
        /// Public Constructor for ConfigurationService
        /// </summary>
        public ConfigurationService(IConfigurationService configurationService)
        {
            // A null service is rejected here, so the methods below never need to check it.
            if (configurationService == null)
            {
                throw new ArgumentNullException("ConfigurationService");
            }
            m_ConfigurationService = configurationService;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get File Reference Service Configuration
        /// </summary>
        /// <returns>Returns the file reference service configuration</returns>
        public IFileReferenceServiceConfiguration GetFileRefServiceConfiguration()
        {
            // The lookup key is the UniqueId of the configuration held by ProviderContext, so
            // SetFileOperationProviderConfiguration must already have run. Initialize stores the
            // configuration before it creates this service.
            var fileOperationProviderConfiguration = ProviderContext.Instance.FileOperationProviderConfiguration.UniqueId;

            return m_ConfigurationService.GetFileRefServiceConfiguration(fileOperationProviderConfiguration);
        }

        /// <summary>
        /// Get File Reference Service Default Configuration
        /// </summary>
        /// <returns>Returns the file reference service configuration</returns>
        public IFileReferenceServiceConfiguration GetFileRefServiceDefaultConfiguration()
        {
            // This is read straight from the stored configuration and never goes through the
            // wrapped service.
            return ProviderContext.Instance.FileOperationProviderConfiguration.FileReferenceServiceConfiguration;
        }
        #endregion
    }
}
