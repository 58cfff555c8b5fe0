using System;
using Autodesk.Common.Windows.Extensions;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace FeatureCAMProvider
{
  /// <summary>
  /// The ProviderConfig class generates a configuration instance, which is used
  /// to supply all configurations to the Connectivity host.
  /// </summary>
  [System.AddIn.AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_Provider, Publisher = Identity.Publisher)]
  public class ProviderConfig : ProviderConfigurationBase, IFileOperationProviderConfiguration
  {
    /// <summary>
    /// Left null if loading the icon fails, in which case BrandLogo returns null.
    /// </summary>
    private static readonly byte[] brandLogo;

    /// <summary>
    /// Returns the unique name of the provider
    /// </summary>
    public override string DisplayName { get { return Identity.ProviderName; } }

    /// <summary>
    /// Gets the byte representation of the bitmap used to identify the
    /// provider in the Data Manager GUI.
    /// </summary>
    public override byte[] BrandLogo { get { return brandLogo; } }

    /// <summary>
    /// Returns the unique id of the provider,
    /// as defined in the Identity class
    /// </summary>
    public override Guid UniqueId { get { return Identity.ProviderId; } }

    /// <summary>
    /// Gets the version number of the provider
    /// </summary>
    public override string Version { get { return Identity.Version; } }

    /// <summary>
    /// Gets the configuration instance, storing all configurations for the provider
    /// </summary>
    protected override ProviderConfiguration GetProviderConfiguration()
    {
      // The static instance, shared by every ProviderConfig and by FileReferenceServiceConfig.
      return Configuration;
    }

    /// <summary>
    /// Gets a reference service configuration instance, required for FileReferenceService
    /// </summary>
    public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration { get { return new FileReferenceServiceConfig(); } }

    /// <summary>
    /// Gets a property service configuration instance, required for FilePropertyService
    /// </summary>
    public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration { get { return null; } }

    /// <summary>
    /// Runs once per AppDomain, before any member of ProviderConfig is first used.
    /// </summary>
    static ProviderConfig()
    {
      // create a configuration instance
      Configuration = new ProviderConfiguration();

      // Set the bitmap of the provider
      try
      {
        // A missing or unreadable icon resource is swallowed so that the configuration is still
        // created.
        brandLogo = Resource.file.ToByteArray();
      }
      catch { }
    }

    internal static readonly ProviderConfiguration Configuration;
  }
}
