/*
 * Carries out provider initialization in service-collection mode, on behalf of a wrapped provider
 * view object. The constructor captures that object and takes the shared logging, logger-setup and
 * provider-context services from ServiceCollection. Initialize checks its context and reads the
 * provider configuration. It prepares the file property service if the configuration has one, then
 * passes the configuration and the configuration service to the provider context. Last, it
 * attaches the host logger and logs the provider name and version.
 */
using System;
using FILE_PROPERTIES = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.New
{
    internal sealed class FileOperationProviderBase : IFileOperationProviderBaseInternal
    {
        private ProviderViews.FileOperationProviderBase bi;

        private readonly Providers.Contracts.ILogging _logging;
        private readonly Providers.Contracts.ILoggerInitialization _loggerInitialization;
        private readonly IProviderContextInitializationMaf _providerContextInitialization;

        public FileOperationProviderBase(ProviderViews.FileOperationProviderBase fileOperationProviderBase)
        {
            bi = fileOperationProviderBase;
            // These reads go through ServiceCollection's singleton and throw
            // InvalidOperationException unless SetUseServiceCollection ran first, which is also
            // the only case in which ServiceCollection builds this class.
            _logging = ServiceCollection.Logging;
            _loggerInitialization = ServiceCollection.LoggerInitialization;
            _providerContextInitialization = ServiceCollection.ProviderContextInitializationMaf;
        }
        public void Initialize(IInitializationContext initContext)
        {
            if (initContext == null)
            {
                throw new ArgumentNullException(nameof(initContext));
            }

            // A null configuration stops initialization here, before the file property service or
            // provider context is touched.
            var configuration = bi.GetProviderConfiguration() ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException);

            // Define extension support properties
            if (configuration.FilePropertyServiceConfiguration != null)
            {
                var customFileConfig = initContext.CustomConfiguration;
                // Without a custom configuration the file property service is still initialized,
                // receiving null instead of a config object.
                var fileConfig = customFileConfig != null ? new FILE_PROPERTIES.FilePropertyServiceCustomConfiguration(customFileConfig.ProviderCustomConfigurationFilePath) : null;
                bi.FilePropertyService.Initialize(fileConfig);
            }

            _providerContextInitialization.SetFileOperationProviderConfiguration(configuration);
            _providerContextInitialization.Initialize(initContext.ConfigurationService);

            // Without a host logger, the shared logging keeps the NullLogger it was built with,
            // and the version line is not logged.
            if (initContext.Logger != null)
            {
                _loggerInitialization.Initialize(initContext.Logger);

                // For example, DisplayName "Sample" and Version "2.0" give "Sample Provider 2.0".
                string fopVersion = $"{configuration.DisplayName} Provider {configuration.Version}";
                _logging.LogInfo($"Initializing {fopVersion}");
            }
        }
    }
}
