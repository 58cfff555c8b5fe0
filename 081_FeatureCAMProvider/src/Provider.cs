/*
 * Serves as the entry point the add-in host discovers through its attributes, which take name,
 * version and publisher from Identity. Each access to FileReferenceService creates a new stateless
 * FileReferenceProvider. No property service is offered, and configuration comes from a new
 * ProviderConfig.
 */
using System;
using Autodesk.Common;
using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;

namespace FeatureCAMProvider
{
  /// <summary>
  /// The UniqueId qualification below repeats Identity.ProviderIdString literally, so the two must
  /// be changed together.
  /// </summary>
  [System.AddIn.AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_Provider, Publisher = Identity.Publisher)]
  [System.AddIn.Pipeline.QualificationData("UniqueId", "b54ff45e-3fd5-4187-9c91-708510e3d3c0")]
  public class Provider : FileOperationProviderBase, IFileOperationProvider
  {
    internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
    {
    }


    public Provider()
    {
      // Sets up the per-assembly culture singleton when the host constructs the provider.
      AssemblyCultureSingleton.Initialize(null, null);
    }

    public override IFileReferenceService FileReferenceService
    {
      get {  return new FileReferenceProvider(); }
    }

    public override IFilePropertyService FilePropertyService
    {
      get { return null; }
    }

    public override IFileOperationProviderConfiguration GetProviderConfiguration()
    {
      return new ProviderConfig();
    }
  }
}
