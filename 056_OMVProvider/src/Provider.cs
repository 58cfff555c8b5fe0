using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System.AddIn;
using System.AddIn.Pipeline;

namespace OMVProvider
{
    /// <summary>
    /// The UniqueId qualification must equal ProviderConfig.UniqueId, since both come from
    /// Identity.
    /// </summary>
    [AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_Provider, Publisher = Identity.Publisher)]
    [QualificationData("UniqueId", Identity.ProviderIdString)]
    public class Provider : FileOperationProviderBase, IFileOperationProvider
    {
        /// <summary>
        /// Gives this assembly its own culture singleton for localized resources.
        /// </summary>
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }

        /// <summary>
        /// This is the provider class constructor. So if you have a need for
        /// any complex object initialization do it here.
        /// </summary>
        public Provider()
        {
            // This runs before any service is requested, so culture-dependent lookups have it
            // ready.
            AssemblyCultureSingleton.Initialize(null, null);
        }

        /// <summary>
        /// Implementation of IFileOperationProvider.FileReferenceService.
        /// </summary>
        public override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.IFileReferenceService FileReferenceService
        {
            // A new, stateless reference service is created on each access.
            get { return new FileReferenceProvider(); }
        }

        /// <summary>
        /// Implementation of IFileOperationProvider.FilePropertyService.
        /// </summary>
        public override JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.IFilePropertyService FilePropertyService
        {
            // No file property service is provided, so callers must handle null.
            get { return null; }
        }

        ///<summary>
        /// Retrieves the associated provider configuration info
        ///</summary>
        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            return new ProviderConfig();
        }
    }
}
