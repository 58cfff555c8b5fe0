/*
 * Exposes provider settings by reading through to two objects given at construction.
 * Identity-style values such as name, icon, version and credits come from IProviderIdentity.
 * Runtime options such as enabled state, instances and load-on-demand come from IProviderConfig.
 * Only the two service configurations are stored directly.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Basic wrapper around interfaces that implements providerConfiguration
    /// </summary>
    public sealed class FileOperationProviderConfiguration : IFileOperationProviderConfiguration
    {
        /// <summary>
        /// the two service configurations are optional and stay null when not passed.
        /// </summary>
        public FileOperationProviderConfiguration(IProviderIdentity identity,
                                                  IProviderConfig providerConfig,
                                                  IFileReferenceServiceConfiguration referenceServiceConfig = null,
                                                  IFilePropertyServiceConfiguration propertyServiceConfig = null)
        {
            this.identity = identity;
            this.providerConfig = providerConfig;
            FileReferenceServiceConfiguration = referenceServiceConfig;
            FilePropertyServiceConfiguration = propertyServiceConfig;
        }

        /// <summary>
        /// neither source is copied. Each getter reads it again at access time, so later changes to
        /// these objects show through.
        /// </summary>
        private IProviderIdentity identity;
        private IProviderConfig providerConfig;

        public string DisplayName { get { return identity.DisplayName; } }
        public byte[] Icon { get { return identity.Icon; } }
        public byte[] BrandLogo { get { return identity.BrandLogo; } }
        public Guid UniqueId { get { return identity.ProviderId; } }
        public IFileReferenceServiceConfiguration FileReferenceServiceConfiguration { get; }
        public IFilePropertyServiceConfiguration FilePropertyServiceConfiguration { get; }
        public string Version { get { return identity.Version; } }
        public string ReleaseInfo { get { return identity.ReleaseInfo; } }
        public string Copyright { get { return identity.CopyrightInfo; } }
        public string LicenseInfoSource { get { return identity.LicenseInfoSource; } }
        public string Credits { get { return identity.Credits; } }
        public IEnabledStatusCfg Enabled { get { return providerConfig.Enabled; } }
        public IIntegerCfg Instances { get { return providerConfig.Instances; } }
        public IProcessesTypeCfg Processes { get { return providerConfig.Processes; } }
        public IBoolCfg LoadOnDemand { get { return providerConfig.LoadOnDemand; } }
        public IIntegerCfg UnloadAfterMinutesOfInactivity { get { return providerConfig.UnloadAfterMinutesOfInactivity; } }
        public IBoolCfg ShowAboutInfo { get { return providerConfig.ShowAboutInfo; } }
        /// <summary>
        /// a method rather than a property, and it returns the identity's Properties directly on
        /// each call.
        /// </summary>
        public IEnumerable<IProviderProperty> Properties()
        {
            return identity.Properties;
        }
    }
}
