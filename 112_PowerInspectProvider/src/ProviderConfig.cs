using System;

using System.AddIn;

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

using Autodesk.Common.Windows.Extensions;

namespace PowerInspectProvider
{
  /// <summary>
  /// ProviderConfig caches the configuration of the file operation provider.
  /// The class name does not need to be "ProviderConfig" though for any other file operation provider impelementing
  /// the <see cref="IFileOperationProviderConfiguration"/> interface this class shall
  /// bear the name of that recommended naming convention. The class is the only instance
  /// exposed from the provider to the add-in framework the framework is able to discover on.
  /// </summary>
  /// <remarks>
  /// <see cref="ProviderConfigurationBase.GetProviderConfiguration"/>
  /// </remarks>
  [AddIn (Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_ProviderCfg, Publisher = Identity.Publisher)]
  public class ProviderConfig : ProviderConfigurationBase, IFileOperationProviderConfiguration
  {
    /// <summary>
    /// Stays null when loading the logo resource fails, and the host then receives no logo.
    /// </summary>
    static readonly byte[] brandLogo;
    /// <summary>
    /// One shared instance, returned both by GetProviderConfiguration and through the
    /// reference-service configuration.
    /// </summary>
    internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

    static ProviderConfig()
    {
      // Failures are swallowed so a missing or unreadable logo cannot stop the type from
      // initializing and the add-in from loading.
      try { brandLogo = Resource.file.ToByteArray(); } catch { }
    }

    public override string DisplayName
    {
      get  => Identity.DisplayName;
    }

    public override byte[] BrandLogo
    {
      get => brandLogo;
    }

    public override Guid UniqueId
    {
      get => Identity.ProviderId;
    }

    public override string Version
    {
      get => Identity.Version;
    }


    protected override ProviderConfiguration GetProviderConfiguration()
    {
      return Configuration;
    }

    public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration
    {
      get => new FileReferenceServiceConfig();
    }

    public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration
    {
      // Null matches the absent file property service on Provider.
      get => null;
    }
  }
}
