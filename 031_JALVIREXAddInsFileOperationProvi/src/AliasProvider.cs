/*
 * Entry point of the alias file operation provider. Building one initializes this assembly's
 * culture singleton, and each read of a service property or each configuration call returns a
 * newly built reference, property or configuration object.
 */
using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddIns.FileOperationProviders.Alias.FileReference;
using JALVIREX.AddIns.FileOperationProviders.Alias.FileProperty;

namespace JALVIREX.AddIns.FileOperationProviders.Alias
{
    public class AliasProvider : FileOperationProviderBase, IFileOperationProvider
    {
        public AliasProvider()
        {
            // Runs on every construction, before any service can be requested from this instance.
            AssemblyCultureSingleton.Initialize();
        }

        /// <summary>
        /// Expression-bodied, so each read creates a new FileReferenceProvider; callers that need
        /// one instance must keep the reference.
        /// </summary>
        public override IFileReferenceService FileReferenceService => new FileReferenceProvider();

        public override IFilePropertyService FilePropertyService => new FilePropertyProvider();

        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            return new AliasProviderConfiguration(); 
        }

        /// <summary>
        /// Empty subclass whose only role is to give the generic culture-singleton base a type
        /// argument of its own.
        /// </summary>
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }
    }
}
