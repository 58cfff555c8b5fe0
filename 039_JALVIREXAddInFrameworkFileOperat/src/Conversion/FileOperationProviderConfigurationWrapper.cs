/*
 * Presents a file operation provider configuration from the add-in contracts under both the
 * view-side interface and the contracts interface. The public members turn each setting into its
 * view-side type through the Convert…ToMaf extension methods. The explicit contracts
 * implementations hand back the wrapped values untouched. Every read goes straight to the wrapped
 * object, and nothing is cached here, so a conversion runs again on each access.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREXAddIns = JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    /// <summary>
    /// Wrapper class for IFileOperationProviderConfiguration
    /// </summary>
    public class FileOperationProviderConfigurationWrapper : IFileOperationProviderConfiguration, JALVIREXAddIns.IFileOperationProviderConfiguration
    {
        /// <summary>
        /// Wrapped configuration that every member reads from; it is non-null from construction on.
        /// </summary>
        private readonly JALVIREXAddIns.IFileOperationProviderConfiguration _configuration;

        /// <summary>
        /// A null argument throws ArgumentNullException here, which is why no member below checks
        /// the field for null.
        /// </summary>
        public FileOperationProviderConfigurationWrapper(JALVIREXAddIns.IFileOperationProviderConfiguration configuration) =>
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

        public Guid UniqueId => _configuration.UniqueId;

        public string DisplayName => _configuration.DisplayName;

        public byte[] Icon => _configuration.Icon;

        /// <summary>
        /// Returns the converted view-side type; the explicit member just below returns the
        /// original contracts object, so callers typed against the contracts interface never
        /// trigger a conversion.
        /// </summary>
        public EnabledStatusCfg Enabled => _configuration.Enabled.ConvertEnabledStatusCfgToMaf();

        IEnabledStatusCfg JALVIREXAddIns.IFileOperationProviderConfiguration.Enabled => _configuration.Enabled;

        public IntegerCfg Instances => _configuration.Instances.ConvertIntegerCfgToMaf();

        IIntegerCfg JALVIREXAddIns.IFileOperationProviderConfiguration.Instances => _configuration.Instances;

        public ProcessesTypeCfg Processes => _configuration.Processes.ConvertProcessesTypeCfgToMaf();

        IProcessesTypeCfg JALVIREXAddIns.IFileOperationProviderConfiguration.Processes => _configuration.Processes;

        public BoolCfg LoadOnDemand => _configuration.LoadOnDemand.ConvertBoolCfgToMaf();

        IBoolCfg JALVIREXAddIns.IFileOperationProviderConfiguration.LoadOnDemand => _configuration.LoadOnDemand;

        public IntegerCfg UnloadAfterMinutesOfInactivity => _configuration.UnloadAfterMinutesOfInactivity.ConvertIntegerCfgToMaf();

        IIntegerCfg JALVIREXAddIns.IFileOperationProviderConfiguration.UnloadAfterMinutesOfInactivity => _configuration.UnloadAfterMinutesOfInactivity;

        public BoolCfg ShowAboutInfo => _configuration.ShowAboutInfo.ConvertBoolCfgToMaf();

        IBoolCfg JALVIREXAddIns.IFileOperationProviderConfiguration.ShowAboutInfo => _configuration.ShowAboutInfo;

        public string Version => _configuration.Version;

        public byte[] BrandLogo => _configuration.BrandLogo;

        public string ReleaseInfo => _configuration.ReleaseInfo;

        public string Copyright => _configuration.Copyright;

        public string LicenseInfoSource => _configuration.LicenseInfoSource;

        public string Credits => _configuration.Credits;

        /// <summary>
        /// The null-conditional skips the conversion when the wrapped configuration has no file
        /// reference service configuration, and the property then returns null.
        /// </summary>
        public References.IFileReferenceServiceConfiguration FileReferenceServiceConfiguration =>
            _configuration.FileReferenceServiceConfiguration?.ConvertFileReferenceServiceConfigurationToMaf();

        JALVIREXAddIns.IFileReferenceServiceConfiguration JALVIREXAddIns.IFileOperationProviderConfiguration.FileReferenceServiceConfiguration => _configuration.FileReferenceServiceConfiguration;

        /// <summary>
        /// Same pattern as above: an absent file property service configuration yields null rather
        /// than a converted object.
        /// </summary>
        public FileProperties.IFilePropertyServiceConfiguration FilePropertyServiceConfiguration =>
            _configuration.FilePropertyServiceConfiguration?.ConvertFilePropertyServiceConfigurationToMaf();

        JALVIREXAddIns.IFilePropertyServiceConfiguration JALVIREXAddIns.IFileOperationProviderConfiguration.FilePropertyServiceConfiguration => _configuration.FilePropertyServiceConfiguration;

        /// <summary>
        /// Converts the whole property collection on every call; the explicit contracts version
        /// below returns the wrapped enumerable as it is.
        /// </summary>
        public ProviderProperty[] Properties() => _configuration.Properties().ConvertProviderPropertiesToMaf();

        IEnumerable<IProviderProperty> JALVIREXAddIns.IFileOperationProviderConfiguration.Properties() =>
            _configuration.Properties();
    }
}
