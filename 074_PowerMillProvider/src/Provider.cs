/*
 * Add-in entry class, registered with System.AddIn under the name, version and unique id from
 * Identity. Building it initializes the assembly culture singleton. Each read of
 * FileReferenceService creates a new FileReferenceProvider, so its id counters are not shared
 * between reads. No file property service is offered, because FilePropertyService returns null.
 */
using System.AddIn;
using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace PowerMillProvider
{
    [AddIn(Identity.ProviderName,
        Description = Identity.Description_Provider,
        Publisher = Identity.Publisher,
        Version = Identity.Version),
    System.AddIn.Pipeline.QualificationData("UniqueId", Identity.ProviderIdString)]
    public class Provider : FileOperationProviderBase, IFileOperationProvider
    {
        public Provider()
            : base()
        {
            AssemblyCultureSingleton.Initialize();
        }
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }

        public override IFileReferenceService FileReferenceService => new FileReferenceProvider();
        public override IFilePropertyService FilePropertyService => null;
        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            return new ProviderConfig();
        }
    }
}
