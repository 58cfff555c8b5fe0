using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Configuration.Currencies
{
    /// <summary>
    /// Configuration type of a provider.
    /// </summary>
    public class ProviderCfg
    {
        /// <summary>
        /// The internal constructor also carries display and about-box data such as the icon, logo,
        /// version and credits. The public constructor below leaves all of these null.
        /// </summary>
        internal ProviderCfg(Guid id,
                             String name,
                             byte[] icon,
                             EnabledStatusCfg enabled,
                             IntegerCfg instances,
                             ProcessesTypeCfg processes,
                             BoolCfg loadOnDemand,
                             BoolCfg showAboutInfo,
                             IntegerCfg unloadAfterMinutesOfInactivity,
                             ReferencesCfg references,
                             FilePropertiesCfg fileProperties,
                             IEnumerable<ProviderPropertyCfg> props,
                             byte[] brandLogo,
                             String copyright,
                             String version,
                             String releaseInfo,
                             String licenseInfoSource,
                             String credits)
        {
            // No argument is validated. Null parts are stored as given.
            this.UniqueId = id;
            this.DisplayName = name;
            // Byte arrays are stored by reference, not copied, so changes by the caller show
            // through Icon and BrandLogo.
            this.Icon = icon;
            this.Enabled = enabled;
            this.Instances = instances;
            this.Processes = processes;
            this.LoadOnDemand = loadOnDemand;
            this.ShowAboutInfo = showAboutInfo;
            // Any range rule for the minutes comes from the IntegerCfg passed in, not from this
            // type.
            this.UnloadAfterMinutesOfInactivity = unloadAfterMinutesOfInactivity;
            this.References = references;
            this.FileProperties = fileProperties;
            this.Properties = props;
            this.Version = version;
            this.BrandLogo = brandLogo;
            this.ReleaseInfo = releaseInfo;
            this.LicenseInfoSource = licenseInfoSource;
            this.Credits = credits;
            this.Copyright = copyright;
        }

        /// <summary>
        /// Initializes an instance of this type.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="enabled">The enabled.</param>
        /// <param name="instances">The instances.</param>
        /// <param name="processes">The processes.</param>
        /// <param name="loadOnDemand">if set to <c>true</c> [load on demand].</param>
        /// <param name="showAboutInfo">if set to <c>true</c> [show about info].</param>
        /// <param name="unloadAfterMinutesOfInactivity">if set to <c>true</c> [unload after minutes of inactive].</param>
        /// <param name="references">The references.</param>
        /// <param name="fileProperties">The file properties.</param>
        /// <param name="props">The props.</param>
        public ProviderCfg(Guid id,
                           EnabledStatusCfg enabled,
                           IntegerCfg instances,
                           ProcessesTypeCfg processes,
                           BoolCfg loadOnDemand,
                           BoolCfg showAboutInfo,
                           IntegerCfg unloadAfterMinutesOfInactivity,
                           ReferencesCfg references,
                           FilePropertiesCfg fileProperties,
                           IEnumerable<ProviderPropertyCfg> props)
        {
            this.UniqueId = id;
            this.Enabled = enabled;
            this.Instances = instances;
            this.Processes = processes;
            this.LoadOnDemand = loadOnDemand;
            this.ShowAboutInfo = showAboutInfo;
            this.UnloadAfterMinutesOfInactivity = unloadAfterMinutesOfInactivity;
            this.References = references;
            this.FileProperties = fileProperties;
            // props is stored as given. If it is a lazy query, each enumeration of Properties runs
            // it again.
            this.Properties = props;
        }

        /// <summary>
        /// Gets the unique id.
        /// </summary>
        /// <value>
        /// The unique id.
        /// </value>
        public Guid UniqueId{ get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public String DisplayName { get; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public byte[] Icon { get; }

        /// <summary>
        /// Gets the enabled.
        /// </summary>
        /// <value>
        /// The enabled.
        /// </value>
        public EnabledStatusCfg Enabled { get; }

        /// <summary>
        /// Gets the instances.
        /// </summary>
        /// <value>
        /// The instances.
        /// </value>
        public IntegerCfg Instances { get; }

        /// <summary>
        /// Gets the processes.
        /// </summary>
        /// <value>
        /// The processes.
        /// </value>
        public ProcessesTypeCfg Processes{ get; }

        /// <summary>
        /// Gets the load on demand.
        /// </summary>
        /// <value>
        /// The load on demand.
        /// </value>
        public BoolCfg LoadOnDemand { get; }

        /// <summary>
        /// Gets the unload after minutes of inactivity.
        /// </summary>
        /// <value>
        /// The unload after minutes of inactivity.
        /// </value>
        public IntegerCfg UnloadAfterMinutesOfInactivity { get; }

        /// <summary>
        /// Gets the show about info.
        /// </summary>
        /// <value>
        /// The show about info.
        /// </value>
        public BoolCfg ShowAboutInfo { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public String Version { get; }

        /// <summary>
        /// Gets the brand logo.
        /// </summary>
        /// <value>
        /// The brand logo.
        /// </value>
        public byte[] BrandLogo { get; }

        /// <summary>
        /// Gets the release info.
        /// </summary>
        /// <value>
        /// The release info.
        /// </value>
        public String ReleaseInfo { get; }

        /// <summary>
        /// Gets the copyright.
        /// </summary>
        /// <value>
        /// The copyright.
        /// </value>
        public String Copyright { get; }

        /// <summary>
        /// Gets the license info source.
        /// </summary>
        /// <value>
        /// The license info source.
        /// </value>
        public String LicenseInfoSource { get; }

        /// <summary>
        /// Gets the credits.
        /// </summary>
        /// <value>
        /// The credits.
        /// </value>
        public String Credits { get; }

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        public ReferencesCfg References { get; }

        /// <summary>
        /// Gets the file properties.
        /// </summary>
        /// <value>
        /// The file properties.
        /// </value>
        public FilePropertiesCfg FileProperties { get; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IEnumerable<ProviderPropertyCfg> Properties { get; }
    }
}
