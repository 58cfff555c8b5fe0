using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// This defines the provider's configuration. Every configuration is provider instance independent.
    /// It contains configuration independet of the provider instance and so it is shared by all instances.
    /// See <see cref="IFileOperationProvider"/> for details about the provider instance.
    ///
    /// The configuration is always loaded without creation a provider instance.
    /// Because of that there may be issues during the removal of the provider instance and therefor the configuration.
    /// There is not function call that can indicate that the configuration is removed.
    /// Be prepared that a provider is crashing while you request the configuration.
    ///
    /// </summary>
    [AddInContract]
    public interface IFileOperationProviderConfiguration : IContract {
        /// <summary>
        /// Gets a unique GUID per provider/configuration. Use a GUID generator to generate it e.g. using https://www.guidgenerator.com/
        /// </summary>
        Guid UniqueId {
            // Must stay the same across releases, since the host identifies the provider by it.
            get;
        }

        /// <summary>
        /// Used by the host application for example inDesign, to display the name of the provider in the UI. Theydon't have access to the add-in manifest so we need this so that it can show the friendlyNameshows in the app UI. 
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the icon that should be used to represent the provider in the host application.
        /// This is a 16 x 16xp 8bit and 16 x 16xp 32bit icon. Pass null to use the default icon.
        /// </summary>
        byte[] Icon {
            // Null means the host uses its default icon.
            get;
        }

        /// <summary>
        /// Configuration option that indicates if the provider is enabled or not.
        /// </summary>
        EnabledStatusCfg Enabled {
            get;
        }

        /// <summary>
        /// Describes how much instances the host is allowed to start if required. A sample for not support mutliple instances could be
        /// a class that acts like a singleton pattern.
        /// </summary>
        IntegerCfg Instances {
            // Its Minimum and Maximum bound how many instances the host may start; a range of 1 to
            // 1 allows only a single instance.
            get;
        }

        /// <summary>
        /// Defines if the provider instance can be shared across multiple processes.
        /// </summary>
        ProcessesTypeCfg Processes {
            get;
        }

        /// <summary>
        /// Defines if the LoadOnDemand should be enabled.
        /// </summary>
        BoolCfg LoadOnDemand {
            // LoadOnDemand and UnloadAfterMinutesOfInactivity are independent configs; this
            // contract does not tie one to the other.
            get;
        }

        /// <summary>
        /// Defines the time that an unused instance living.
        /// </summary>
        IntegerCfg UnloadAfterMinutesOfInactivity {
            // The value is in minutes of inactivity.
            get;
        }

        /// <summary>
        /// Get if the about info is enabled or not.
        /// </summary>
        BoolCfg ShowAboutInfo {
            get;
        }

        /// <summary>
        /// Gets the provided version information. The information can be anything e.g. a file version number.
        /// </summary>
        string Version {
            get;
        }

        /// <summary>
        /// Gets the brand logo image with the size 185 x 75px as Bitmap..
        /// </summary>
        byte[] BrandLogo {
            get;
        }

        /// <summary>
        /// Gets the release date information as string that are "compatible" to the
        /// Version.ToString() output. For example:
        /// 1.0.0.0 01.10.2012
        /// 1.0.2.0 15.11.2012
        /// </summary>
        string ReleaseInfo {
            // Each line pairs a version string with its release text so the host can match it to
            // Version.
            get;
        }

        /// <summary>
        /// Gets the current copyright information for the licensor.
        /// </summary>
        string Copyright {
            get;
        }

        /// <summary>
        /// Gets a copy of the license or a web url where we can download a copy of the current EULA.
        /// </summary>
        string LicenseInfoSource {
            get;
        }

        /// <summary>
        /// Gets the full HTML credits/acknowledgements source.
        /// </summary>
        string Credits {
            get;
        }

        /// <summary>
        /// Returns all supported properties by the provider. The provider properties are not only
        /// supported by the provider as a whole, each service can use the properties individual.
        /// See <see cref="ProviderProperty"/> for details.
        /// </summary>
        ProviderProperty[] Properties();

        /// <summary>
        /// When not null this describes the configuration for the <see cref="IFileReferenceService"/>
        /// </summary>
        IFileReferenceServiceConfiguration FileReferenceServiceConfiguration {
            // Null means the provider offers no reference service configuration.
            get;
        }

        /// <summary>
        /// When not null this describes the configuration for the <see cref="IFilePropertyService"/>
        /// </summary>
        IFilePropertyServiceConfiguration FilePropertyServiceConfiguration {
            // Null means the provider offers no property service configuration.
            get;
        }
    }
}
