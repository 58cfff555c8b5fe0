/*
 * Holds the services and settings a file operation provider needs, and starts them up in a fixed
 * order. The constructor keeps five required collaborators and two optional services. Initialize
 * first sets up the property service, but only when the configuration has property service
 * settings. It then passes the configuration service to the provider context, and sets up logging
 * only when the init context carries a logger.
 */
using Autodesk.Common.Exceptions;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Basic wrapper around feature interfaces that initializes them with data passed in.
    /// </summary>
    internal sealed class FileOperationProvider : IFileOperationProvider
    {
        /// <summary>
        /// any null required argument throws ArgumentNullException. The reference and property
        /// services default to null and are exposed as given.
        /// </summary>
        public FileOperationProvider(IFileOperationProviderConfiguration providerConfiguration,
                                    IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
                                    IProviderContextInitialization providerContextInitialization,
                                    ILoggerInitialization loggerInitialization,
                                    ILogging logging,
                                    IFileReferenceService referenceService = null,
                                    IFilePropertyService propertyService = null)
        {
            this.providerConfiguration = providerConfiguration ??throw new ArgumentNullException(nameof(providerConfiguration));
            this.fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            this.providerContextInitialization = providerContextInitialization ?? throw new ArgumentNullException(nameof(providerContextInitialization));
            this.loggerInitialization = loggerInitialization ?? throw new ArgumentNullException(nameof(loggerInitialization));
            this.logging = logging ?? throw new ArgumentNullException(nameof(logging));

            FileReferenceService = referenceService;
            FilePropertyService  = propertyService;
        }

        public IFileReferenceService FileReferenceService { get; }
        public IFilePropertyService  FilePropertyService  { get; }

        private readonly IFileOperationProviderConfiguration providerConfiguration;
        private readonly IFileOperationProviderTypesFactory fileOperationProviderTypesFactory;
        private readonly IProviderContextInitialization providerContextInitialization;
        private readonly ILoggerInitialization loggerInitialization;
        private readonly ILogging logging;

        /// <summary>
        /// initializes the service impls this wraps around.
        /// </summary>
        /// <param name="initContext">config stuffs</param>
        public void Initialize(IInitializationContext initContext)
        {
            if (initContext == null)
            {
                throw new ArgumentNullException(nameof(initContext));
            }

            // the property service is set up only when the provider configuration has property
            // service settings. Otherwise it is not touched, even if it was supplied.
            if (providerConfiguration.FilePropertyServiceConfiguration != null)
            {
                string cfgFilePath = initContext.CustomConfiguration?.ProviderCustomConfigurationFilePath;
                // a custom configuration object is built only when a custom config file path is
                // known. Otherwise the property service is initialized with null.
                var filePropSvcConfig = cfgFilePath != null ?
                    fileOperationProviderTypesFactory.CreateFilePropertyServiceCustomConfiguration(cfgFilePath) :
                    null;
                // the service goes through ExceptionUtils.GetNonNullOrThrow, and Initialize is
                // then called on what that returns.
                ExceptionUtils.GetNonNullOrThrow(FilePropertyService, "FilePropertyService").Initialize(filePropSvcConfig);
            }

            // this runs on every Initialize, whether or not a logger or property service config is
            // present.
            providerContextInitialization.Initialize(initContext.ConfigurationService);

            if (initContext.Logger != null)
            {
                // e.g. DisplayName "Sample" and Version "2.1" give "Sample Provider 2.1".
                string provider = $@"{providerConfiguration.DisplayName} Provider {providerConfiguration.Version}";
                loggerInitialization.Initialize(initContext.Logger);

                // written only after loggerInitialization has been given the logger. Nothing is
                // logged when initContext.Logger is null.
                logging.LogInfo($"Initializing {provider}");
            }
        }
    }
}
