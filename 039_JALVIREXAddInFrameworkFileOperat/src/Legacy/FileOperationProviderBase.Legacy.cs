/*
 * Adapts a provider base instance to the internal provider interface and prepares it from an
 * initialization context. Initialize checks the context, loads the provider configuration and,
 * only when it has a file property service section, initializes that service from the custom
 * configuration file. It then stores the configuration and a wrapped configuration service in the
 * ProviderContext singleton, which ConfigurationService reads, and sets up logging if a logger is
 * supplied.
 */
using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
	/// <summary>
	/// File OperationProvider Instance Methods
	/// </summary>
	sealed class FileOperationProviderBase : IFileOperationProviderBaseInternal
	{
		#region Fields
		private JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileOperationProviderBase m_FileOperationProviderBase;
		#endregion

		#region Constructor
		/// <summary>
		/// Public Constructor for FileOperationProviderBase
		/// </summary>
		/// <param name="fileOperationProviderBase">file OperationProviderBase</param>
		public FileOperationProviderBase(JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileOperationProviderBase fileOperationProviderBase)
		{
			m_FileOperationProviderBase = fileOperationProviderBase;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Initialize the Provider.
		/// </summary>
		/// <param name="initContext">Interface for the Initialization Context</param>
		public void Initialize(IInitializationContext initContext)
		{
			if (initContext == null)
			{
				throw new ArgumentNullException("initContext");
			}

            var configuration = m_FileOperationProviderBase.GetProviderConfiguration();

            if (configuration == null)
            {
                throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException);
            }

            // Without a file property service section, the service is left untouched here.
            if (configuration.FilePropertyServiceConfiguration != null)
            {
                var filePropertyConfigMgr = new FilePropertyServiceCustomConfiguration(initContext.CustomConfiguration.ProviderCustomConfigurationFilePath);
                m_FileOperationProviderBase.FilePropertyService.Initialize(filePropertyConfigMgr);
            }

            // Runs after the null check, so ProviderContext never receives a null configuration;
            // ConfigurationService throws ArgumentNullException if
            // initContext.ConfigurationService is null.
            ProviderContext.Instance.SetFileOperationProviderConfiguration(configuration);
            ProviderContext.Instance.SetConfigurationService(new ConfigurationService(initContext.ConfigurationService));
			// Logging is optional; without a logger, Logging's settings are not changed.
			if (initContext.Logger != null)
			{
				Logging.Logger = initContext.Logger;
				// For example, DisplayName "Sample" and Version "1.0" give "Sample Provider 1.0".
				string providerName = string.Format("{0} Provider {1}", configuration.DisplayName, configuration.Version);
				Logging.ProviderName = providerName;
				Logging.LogInfo(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Initializing {0}", providerName));
			}
		}
		#endregion
	}
}
