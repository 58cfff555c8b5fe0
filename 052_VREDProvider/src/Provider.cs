using System.AddIn;
using System.AddIn.Pipeline;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace VREDProvider
{
    /// <summary>
    /// This class defines an add-in that will be discovered by the host application (System.AddIn.Hosting) as a plug-in
    /// when it discovers and (potentially) activates AddIns. Note the use of the AddInAttribute, which the host uses
    /// to identify potential extensions.
    /// </summary>
    [AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_Provider, Publisher = Identity.Publisher)]
    [QualificationDataAttribute("UniqueId", Identity.ProviderIdString)]
    public class Provider:FileOperationProviderBase, IFileOperationProvider
    {
        /// <summary>
        /// Culture setup runs once per instance before the host asks for any service.
        /// </summary>
        public Provider()
        {
            AssemblyCultureSingleton.Initialize();
        }

        /// <summary>
        /// A new service object is returned on every access; it keeps no state between calls.
        /// </summary>
        public override IFileReferenceService FileReferenceService
        {
            get
            {
                return new FileReferenceProvider();
            }
        }

        /// <summary>
        /// Null indicates that this provider offers no file property service.
        /// </summary>
        public override IFilePropertyService FilePropertyService
        {
            get
            {
                return null;
            }
        }

        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            return new ProviderConfig();
        }

        internal class AssemblyCultureSingleton : Autodesk.Common.Globalize.AppDomainCultureSingletonBase<AssemblyCultureSingleton> { }
    }
}
