/*
 * Base for a provider's configuration that answers both the local and the contract configuration
 * interfaces. A derived class supplies the id, the display name and a ProviderConfiguration, and
 * the six provider settings are fetched through it on each read. Descriptive members default to
 * null, empty text or the assembly's file version, and the two service configurations throw until
 * overridden.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    public abstract class ProviderConfigurationBase : IFileOperationProviderConfiguration, AddIns.Contracts.IFileOperationProviderConfiguration
    {
        public abstract Guid UniqueId { get; }
        public abstract string DisplayName { get; }

        /// <summary>
        /// May return null, in which case any of the six provider settings throws
        /// ConfigurationNotFoundException. It is called again on every settings read.
        /// </summary>
        protected abstract ProviderConfiguration GetProviderConfiguration();

        public virtual byte[] Icon => null;

        /// <summary>
        /// The throw expression fires only when GetProviderConfiguration returns null. The same
        /// pattern repeats for each setting below.
        /// </summary>
        public virtual EnabledStatusCfg Enabled => (ProviderConfig ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException)).Enabled;
        AddIns.Contracts.IEnabledStatusCfg AddIns.Contracts.IFileOperationProviderConfiguration.Enabled => Enabled;

        public virtual IntegerCfg Instances => (ProviderConfig ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException)).Instances;
        AddIns.Contracts.IIntegerCfg AddIns.Contracts.IFileOperationProviderConfiguration.Instances => Instances;

        public virtual ProcessesTypeCfg Processes => (ProviderConfig ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException)).Processes;
        AddIns.Contracts.IProcessesTypeCfg AddIns.Contracts.IFileOperationProviderConfiguration.Processes => Processes;

        public virtual BoolCfg LoadOnDemand => (ProviderConfig ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException)).LoadOnDemand;
        AddIns.Contracts.IBoolCfg AddIns.Contracts.IFileOperationProviderConfiguration.LoadOnDemand => LoadOnDemand;

        public virtual IntegerCfg UnloadAfterMinutesOfInactivity => (ProviderConfig ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException)).UnloadAfterMinutesOfInactivity;
        AddIns.Contracts.IIntegerCfg AddIns.Contracts.IFileOperationProviderConfiguration.UnloadAfterMinutesOfInactivity => UnloadAfterMinutesOfInactivity;

        public virtual BoolCfg ShowAboutInfo => (ProviderConfig ?? throw new ConfigurationNotFoundException(Resource.FOPConfigNotFoundException)).ShowAboutInfo;
        AddIns.Contracts.IBoolCfg AddIns.Contracts.IFileOperationProviderConfiguration.ShowAboutInfo => ShowAboutInfo;

        /// <summary>
        /// Reads the file version resource of the assembly that holds the concrete type, so a
        /// derived provider in its own assembly reports that assembly's version.
        /// </summary>
        public virtual string Version => FileVersionInfo.GetVersionInfo(GetType().Assembly.Location).FileVersion;
        public virtual byte[] BrandLogo => null;
        public virtual string ReleaseInfo => "";
        public virtual string Copyright => "";
        public virtual string LicenseInfoSource => "";
        public virtual string Credits => "";

        /// <summary>
        /// Not supported unless overridden. The contract member forwards here, so contract callers
        /// get the same exception.
        /// </summary>
        public virtual References.IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => throw new NotSupportedException();
        AddIns.Contracts.IFileReferenceServiceConfiguration AddIns.Contracts.IFileOperationProviderConfiguration.FileReferenceServiceConfiguration => FileReferenceServiceConfiguration;

        public virtual FileProperties.IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => throw new NotSupportedException();
        AddIns.Contracts.IFilePropertyServiceConfiguration AddIns.Contracts.IFileOperationProviderConfiguration.FilePropertyServiceConfiguration => FilePropertyServiceConfiguration;

        /// <summary>
        /// May return null; the contract form turns null into an empty sequence.
        /// </summary>
        public virtual ProviderProperty[] Properties()
        {
            return null;
        }
        private ProviderConfiguration.ProviderConfig ProviderConfig => GetProviderConfiguration()?.Provider;

        IEnumerable<AddIns.Contracts.IProviderProperty> AddIns.Contracts.IFileOperationProviderConfiguration.Properties()
        {
            // Each element is cast to the contract type, and a null result becomes Array.Empty, so
            // contract callers never get null.
            return Properties()?.Cast<AddIns.Contracts.IProviderProperty>() ?? Array.Empty<AddIns.Contracts.IProviderProperty>();
        }
    }
}
