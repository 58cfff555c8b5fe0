using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using IFileOperationProvider = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.IFileOperationProvider;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM;

/// <summary>
///   <see cref="IFileOperationProvider" />
/// </summary>
public class FeatureCAMProvider : FileOperationProviderBase
{
    /// <summary>
    ///   Initializes the assembly culture.
    /// </summary>
    public FeatureCAMProvider()
    {
        // The culture is set up here, when the host creates the provider, so that it is in place
        // before either service is requested.
        AssemblyCultureSingleton.Initialize();
    }

    /// <summary>
    ///   To enable the file operation core to use the File Reference Service, provide a provider to the file operation core.
    /// </summary>
    public override IFileReferenceService FileReferenceService => new FileReference.FileReferenceProvider();

    /// <summary>
    /// This provider offers no File Property Service.
    /// </summary>
    public override IFilePropertyService FilePropertyService => null;

    /// <summary>
    ///   When the file operation core does need either of the provider services, the file operation core will ask for the service configurations via this method.
    /// </summary>
    /// <returns>The file operation provider's configurations</returns>
    public override IFileOperationProviderConfiguration GetProviderConfiguration()
    {
        // Each call returns a new configuration object, but every instance hands out the same
        // static Configuration, so the host always sees one shared setting.
        return new FeatureCAMProviderConfiguration();
    }

    /// <summary>
    ///   Represents a singleton for the assembly culture.
    /// </summary>
    internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
    {
    }
}
