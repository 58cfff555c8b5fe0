using System;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    /// <summary>
    /// Wraps an instance of the Contract IFileReferenceServiceConfiguration to expose the MAF-typed interface.
    /// </summary>
    /// <remarks>This wrapper enables interoperability between the Contract and the MAF type-based representations of
    /// the configuration. All properties delegate to the underlying configuration object, ensuring that changes are
    /// reflected in both representations. The class is sealed and cannot be inherited.</remarks>
    internal sealed class FileReferenceServiceConfigurationWrapper :
        FileOperationProviders.ProviderViews.References.IFileReferenceServiceConfiguration,
        Contracts.IFileReferenceServiceConfiguration
    {
        /// <summary>
        /// Each read is delegated to this configuration, so nothing is cached and both interfaces
        /// reflect its current state.
        /// </summary>
        private readonly Contracts.IFileReferenceServiceConfiguration _configuration;

        public FileReferenceServiceConfigurationWrapper(Contracts.IFileReferenceServiceConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        /// <summary>
        /// FilteredExtensions is the member this has beyond the file-property configuration's
        /// members; like the rest, it is converted anew on each read.
        /// </summary>
        public StringsCfg FilteredExtensions => _configuration.FilteredExtensions.ConvertStringsCfgToMaf();

        public EnabledStatusCfg Enabled => _configuration.Enabled.ConvertEnabledStatusCfgToMaf();

        public BoolCfg CacheEnabled => _configuration.CacheEnabled.ConvertBoolCfgToMaf();

        public BoolCfg ThreadSafe => _configuration.ThreadSafe.ConvertBoolCfgToMaf();

        public StringsCfg SupportedExtensions => _configuration.SupportedExtensions.ConvertStringsCfgToMaf();

        public StringsCfg UnsupportedExtensions => _configuration.UnsupportedExtensions.ConvertStringsCfgToMaf();

        public IntegerCfg Priority => _configuration.Priority.ConvertIntegerCfgToMaf();

        // Explicit interface implementation for Contracts types
        
        Contracts.IStringsCfg Contracts.IFileReferenceServiceConfiguration.FilteredExtensions => _configuration.FilteredExtensions;

        Contracts.IEnabledStatusCfg Contracts.IFileReferenceServiceConfiguration.Enabled => _configuration.Enabled;

        Contracts.IBoolCfg Contracts.IFileReferenceServiceConfiguration.CacheEnabled => _configuration.CacheEnabled;

        Contracts.IBoolCfg Contracts.IFileReferenceServiceConfiguration.ThreadSafe => _configuration.ThreadSafe;

        Contracts.IStringsCfg Contracts.IFileReferenceServiceConfiguration.SupportedExtensions => _configuration.SupportedExtensions;

        Contracts.IStringsCfg Contracts.IFileReferenceServiceConfiguration.UnsupportedExtensions => _configuration.UnsupportedExtensions;

        Contracts.IIntegerCfg Contracts.IFileReferenceServiceConfiguration.Priority => _configuration.Priority;

        /// <summary>
        /// A new MAF array is built from the wrapped sequence on every call.
        /// </summary>
        public ProviderProperty[] Properties()
        {
            return _configuration.Properties().ConvertProviderPropertiesToMaf();
        }

        /// <summary>
        /// The contract form returns the wrapped sequence without materialising or copying it.
        /// </summary>
        IEnumerable<Contracts.IProviderProperty> Contracts.IFileReferenceServiceConfiguration.Properties()
        {
            return _configuration.Properties();
        }
    }
}
