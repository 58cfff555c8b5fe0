using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using System;
using Autodesk.Common.Windows.Extensions;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM;

/// <summary>
///   Generator for the file operation provider's configurations.
/// </summary>
public class FeatureCAMProviderConfiguration : ProviderConfigurationBase
{
    #region Fields

    /// <summary>
    ///   This provider's brand logo.
    /// </summary>
    private static readonly byte[]? brandLogo;

    /// <summary>
    /// This provider's configurations.
    /// </summary>
    /// <remarks>
    /// Internal to share it with the file reference service.
    /// </remarks>
    internal static readonly ProviderConfiguration Configuration;
    #endregion Fields

    /// <summary>
    ///   Static constructor. Setting up the configurations.
    /// </summary>
    static FeatureCAMProviderConfiguration()
    {
        // Configuration is assigned before the logo is read, so it is set even if loading the logo
        // fails.
        Configuration = new ProviderConfiguration();

        // A resource that is missing or cannot be converted is swallowed here, so type
        // initialization never fails because of the logo. The logo then stays null and BrandLogo
        // returns null.
        try
        {
            // This runs once per AppDomain, so the bytes are read only one time and every instance
            // shares the same array.
            brandLogo = Resource.file.ToByteArray();
        }
        catch { }
    }

    #region Properties

    /// <summary>
    ///   This provider's display name.
    /// </summary>
    public override string DisplayName => "FeatureCAMProvider";

    /// <summary>
    ///   Get this provider's brand logo.
    /// </summary>
    public override byte[]? BrandLogo => brandLogo;

    /// <summary>
    ///   Unique identifier for this provider.
    /// </summary>
    /// <remarks>
    ///   This unique identifier should not be used for other providers.
    /// </remarks>
    public override Guid UniqueId => Identity.ProviderId;

    /// <summary>
    ///   Displayed version / revision of this service.
    /// </summary>
    public override string Version => "1.0.0.0";

    /// <summary>
    ///  Getter for the providers configuration.
    /// </summary>
    /// <returns></returns>
    protected override ProviderConfiguration GetProviderConfiguration()
    {
      // This returns the same static instance to every caller, so a change made through one
      // configuration object is seen by all of them and by the file reference service.
      return Configuration;
    }

    /// <summary>
    ///   The provider's reference service configuration.
    ///
    ///   Return <c>null</c> in case there is no service.
    /// </summary>
    public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration
        => new FileReference.FileReferenceServiceConfig();

    /// <summary>
    ///   The provider's file property service configuration.
    ///   Return <c>null</c> in case there is no service.
    /// </summary>
    public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration
        => null;
    #endregion Properties

}
