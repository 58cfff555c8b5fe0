/*
 * Adapts a contract initialization context so that a provider can read its logger, custom
 * configuration and configuration service through either the MAF view or the contract interface.
 * The MAF getters read the wrapped context on each access and wrap what they find. The contract
 * getters hand back the wrapped objects unchanged.
 */
using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    // Wraps the Contract IInitializationContext to expose the MAF-typed interface
    internal sealed class InitializationContextWrapper :
        IInitializationContext,
        Contracts.IInitializationContext
    {
        /// <summary>
        /// The wrapped context is the only state, and every getter reads from it again on each
        /// access.
        /// </summary>
        private readonly Contracts.IInitializationContext _context;

        public InitializationContextWrapper(Contracts.IInitializationContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }
        public ILogger Logger
        {
            get
            {
                var result = _context.Logger;
                // A missing logger stays null for MAF callers instead of being wrapped.
                if (result == null)
                    return null;
                return result.ConvertLoggerToMaf();
            }
        }

        public ICustomConfiguration CustomConfiguration
        {
            get
            {
                var result = _context.CustomConfiguration;
                // A missing custom configuration is likewise returned as null rather than
                // converted.
                if (result == null)
                    return null;
                return result.ConvertCustomConfigurationToMaf();
            }
        }

        /// <summary>
        /// Unlike the two getters above, this one calls the conversion without first checking for
        /// null.
        /// </summary>
        public IConfigurationService ConfigurationService => _context.ConfigurationService.ConvertConfigurationServiceToMaf();

        #region IInitializationContext explicit implementation

        /// <summary>
        /// Contract callers get the original objects, not the wrappers built by the MAF getters.
        /// </summary>
        Contracts.ILogger Contracts.IInitializationContext.Logger => _context.Logger;

        Contracts.ICustomConfiguration Contracts.IInitializationContext.CustomConfiguration => _context.CustomConfiguration;

        Contracts.IConfigurationService Contracts.IInitializationContext.ConfigurationService => _context.ConfigurationService;

        #endregion
    }
}
