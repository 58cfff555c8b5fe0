/*
 * Presents a contract-side file property service configuration under both the MAF view interface
 * and the original contract interface, with the wrapped object as its only state. The public
 * members read the wrapped value and pass it through a Convert…ToMaf extension on every access, so
 * nothing is cached and each read reflects the wrapped configuration as it is then. The explicit
 * contract members return the wrapped values unchanged, so callers holding the contract interface
 * never see converted objects.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    // Wraps the Contract IFilePropertyServiceConfiguration to expose the MAF-typed interface
    internal sealed class FilePropertyServiceConfigurationWrapper :
        IFilePropertyServiceConfiguration,
        Contracts.IFilePropertyServiceConfiguration
    {
        /// <summary>
        /// The single source of every value exposed by both interfaces; it is set once and never
        /// replaced.
        /// </summary>
        private readonly Contracts.IFilePropertyServiceConfiguration _configuration;

        /// <summary>
        /// Rejects null at construction so that no later property read has to check for it.
        /// </summary>
        public FilePropertyServiceConfigurationWrapper(Contracts.IFilePropertyServiceConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }
        #region IFilePropertyServiceConfiguration implementation

        /// <summary>
        /// Each public MAF property follows this pattern: a fresh read from the wrapped
        /// configuration followed by conversion, repeated on every access.
        /// </summary>
        public BoolCfg SupportCustomConfiguration => _configuration.SupportCustomConfiguration.ConvertBoolCfgToMaf();

        public EnabledStatusCfg Enabled => _configuration.Enabled.ConvertEnabledStatusCfgToMaf();

        public BoolCfg CacheEnabled => _configuration.CacheEnabled.ConvertBoolCfgToMaf();

        public BoolCfg ThreadSafe => _configuration.ThreadSafe.ConvertBoolCfgToMaf();

        public StringsCfg SupportedExtensions => _configuration.SupportedExtensions.ConvertStringsCfgToMaf();

        public StringsCfg UnsupportedExtensions => _configuration.UnsupportedExtensions.ConvertStringsCfgToMaf();

        public IntegerCfg Priority => _configuration.Priority.ConvertIntegerCfgToMaf();

        // Explicit interface implementation for Contract types
        Contracts.IBoolCfg Contracts.IFilePropertyServiceConfiguration.SupportCustomConfiguration => _configuration.SupportCustomConfiguration;

        /// <summary>
        /// The explicit contract members have the same names as the MAF ones and differ only in
        /// type, so C# requires explicit implementation for one of the two sets.
        /// </summary>
        Contracts.IEnabledStatusCfg Contracts.IFilePropertyServiceConfiguration.Enabled => _configuration.Enabled;

        Contracts.IBoolCfg Contracts.IFilePropertyServiceConfiguration.CacheEnabled => _configuration.CacheEnabled;

        Contracts.IBoolCfg Contracts.IFilePropertyServiceConfiguration.ThreadSafe => _configuration.ThreadSafe;

        Contracts.IStringsCfg Contracts.IFilePropertyServiceConfiguration.SupportedExtensions => _configuration.SupportedExtensions;

        Contracts.IStringsCfg Contracts.IFilePropertyServiceConfiguration.UnsupportedExtensions => _configuration.UnsupportedExtensions;

        Contracts.IIntegerCfg Contracts.IFilePropertyServiceConfiguration.Priority => _configuration.Priority;

        /// <summary>
        /// Converts the whole collection that the wrapped configuration returns into a MAF array on
        /// each call.
        /// </summary>
        public ProviderProperty[] Properties()
        {
            return _configuration.Properties().ConvertProviderPropertiesToMaf();
        }

        /// <summary>
        /// Returns the wrapped sequence as is, with no conversion or copying.
        /// </summary>
        IEnumerable<Contracts.IProviderProperty> Contracts.IFilePropertyServiceConfiguration.Properties()
        {
            return _configuration.Properties();
        }
        #endregion
    }
}
