/*
 * Adapter that holds a provider context once a configuration has been set, then forwards
 * configuration lookups and initialization to that context. SetFileOperationProviderConfiguration
 * must be called first, and a later call replaces the context.
 */
using System;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    public sealed class ProviderContextMaf : IProviderContextInitializationMaf, JALVIREX.Providers.Contracts.IProviderContextInitialization, JALVIREX.Providers.Contracts.IProviderContext
    {
        private readonly JALVIREX.Providers.Contracts.IProviderTypesFactory _providerTypesFactory;
        private ProviderContext _providerContext;

        public ProviderContextMaf(JALVIREX.Providers.Contracts.IProviderTypesFactory providerTypesFactory)
        {
            // The factory is required up front and reused for every context created.
            _providerTypesFactory = providerTypesFactory ?? throw new ArgumentNullException(nameof(providerTypesFactory));
        }

        /// <summary>
        /// Before a configuration is set, this throws ArgumentNullException naming the field, so
        /// FileOperationProviderConfiguration and Initialize both fail.
        /// </summary>
        private ProviderContext ProviderContext => _providerContext ?? throw new ArgumentNullException(nameof(_providerContext));

        /// <summary>
        /// Unlike the members below, a missing context yields null here, and that null is passed to
        /// the helper.
        /// </summary>
        public JALVIREX.Providers.Contracts.IConfigurationService ConfigurationService => (_providerContext?.ConfigurationService).GetNonNullOrThrowExceptForWhenRunningTests(nameof(_providerContext)); 

        public JALVIREX.AddIns.Contracts.IFileOperationProviderConfiguration FileOperationProviderConfiguration => ProviderContext.FileOperationProviderConfiguration; 

        public void SetFileOperationProviderConfiguration(IFileOperationProviderConfiguration fileOperationProviderConfiguration)
        {
            // This is a direct cast, so an argument that does not implement the contract interface
            // throws InvalidCastException.
            var fileOperationProviderConfigurationContract = (JALVIREX.AddIns.Contracts.IFileOperationProviderConfiguration)fileOperationProviderConfiguration;
            _providerContext = new ProviderContext(fileOperationProviderConfigurationContract, _providerTypesFactory);
        }

        public void Initialize(JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService)
        {
            ProviderContext.Initialize(addInConfigurationService);
        }

        /// <summary>
        /// Returns the shared context from ServiceCollection, not this instance.
        /// </summary>
        public static JALVIREX.Providers.Contracts.IProviderContext Instance => ServiceCollection.ProviderContext;
    }
}
