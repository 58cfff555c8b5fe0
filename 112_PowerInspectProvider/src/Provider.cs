using System;
using System.Linq;

using System.AddIn;
using System.AddIn.Pipeline;

using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace PowerInspectProvider
{
#pragma warning disable CA1416

  /// <summary>
  /// Provider is the entry point class of a file operation provider (FOP)
  /// The class name does not need to be "Provider" though for any other file operation provider impelementing
  /// the <see cref="IFileOperationProvider"/> interface this class shall
  /// bear the name of that recommended naming convention. The class is the only instance
  /// exposed from the provider to the add-in framework the framework is able to discover on.
  /// </summary>
  /// <remarks>
  /// <see cref="FileOperationProviderBase.GetProviderConfiguration"/>
  /// </remarks>
  [AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_Provider, Publisher = Identity.Publisher)]
  [QualificationData("UniqueId", Identity.ProviderIdString)]
  public class Provider : FileOperationProviderBase, IFileOperationProvider
  {
    public Provider() : base()
    {
      // Sets up the culture singleton for this AppDomain before the host calls any service on the
      // provider.
      Autodesk.Common.Globalize.AppDomainCultureSingletonBase<AssemblyCultureSingleton>.Initialize();
    }


    /// <summary>
    /// A new reference service is created on each access; it holds no state between calls.
    /// </summary>
    public override IFileReferenceService FileReferenceService => new FileReferenceProvider();

    /// <summary>
    /// Null tells the host that this provider offers no file property service.
    /// </summary>
    public override IFilePropertyService FilePropertyService => null;

    public override IFileOperationProviderConfiguration GetProviderConfiguration()
    {
      return new ProviderConfig();
    }

    /// <summary>
    /// Serves only as the type argument that gives this assembly its own culture singleton.
    /// </summary>
    internal class AssemblyCultureSingleton : Autodesk.Common.Globalize.AppDomainCultureSingletonBase<AssemblyCultureSingleton>
    { }
  }
}
