/*
 * Holds the configuration objects that providers share: the file operation provider configuration,
 * which is given at construction and must not be null, and a configuration service that is built
 * later. Setup happens in two steps. The constructor only stores the factory. Initialize then asks
 * that factory to wrap the add-in configuration service, passing this context along. Until
 * Initialize has run, ConfigurationService has no backing value.
 */
using System;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using IConfigurationService = JALVIREX.Providers.Contracts.IConfigurationService;

namespace JALVIREX.Providers
{
    public sealed class ProviderContext : IProviderContext, IProviderContextInitialization
    {
        #region Member Variables

        private readonly IProviderTypesFactory _providerTypesFactory;
        private IConfigurationService _configurationService;

        #endregion Member Variables

        #region Constructors

        public ProviderContext(IFileOperationProviderConfiguration fileOperationProviderConfiguration, IProviderTypesFactory providerTypesFactory)
        {
            _providerTypesFactory = providerTypesFactory;
            FileOperationProviderConfiguration = fileOperationProviderConfiguration ?? throw new ArgumentNullException(nameof(fileOperationProviderConfiguration));
        }

        #endregion Constructors

        #region IProvidersContext Implementation

        /// <summary>
        /// The field is read through DebugUtil.GetNonNullOrThrowExceptForWhenRunningTests, so what
        /// a caller gets before Initialize depends on that helper, not on this class.
        /// </summary>
        public IConfigurationService ConfigurationService => DebugUtil.GetNonNullOrThrowExceptForWhenRunningTests(_configurationService, nameof(_configurationService));

        public IFileOperationProviderConfiguration FileOperationProviderConfiguration { get; }

        #endregion IProvidersContext Implementation

        #region IProvidersContextInitialization Implementation

        public void Initialize(JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService)
        {
            if (addInConfigurationService == null)
            {
                throw new ArgumentNullException(nameof(addInConfigurationService));
            }

            // Passing this gives the new service a reference back to this context, including
            // FileOperationProviderConfiguration.
            IConfigurationService cs = _providerTypesFactory.CreateConfigurationService(addInConfigurationService, this);

            // Calling Initialize again replaces the earlier service.
            _configurationService = cs;
        }

        #endregion IProvidersContextInitialization Implementation
    }
}
