using Autodesk.Common.Globalize;
using JALVIREX.AddInFramework.FileOperationProviders;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileProperty;
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax
{
    /// <summary>
    /// This class is the core of the provider. One instance is created at provider loading. It will exist for the whole FOP session.
    /// </summary>
    public class _3dsMaxProvider : FileOperationProviderBase, IFileOperationProvider
    {
        /// <summary>
        /// The plugin is invoking this function within its own context, we need to keep setting Singleton instances
        /// </summary>
        public _3dsMaxProvider()
        {
            // Sets up the culture singleton for this assembly inside the context the platform
            // loads it in; this runs once per provider instance.
            AssemblyCultureSingleton.Initialize();
        }

        /// <summary>
        /// Empty subclass; the generic base keys its singleton state to this type, separate from
        /// other assemblies.
        /// </summary>
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }

        /// <summary>
        /// Function called by FOP to get the FileReferenceService implementation for this provider.
        /// </summary>
        public override IFileReferenceService FileReferenceService => new FileReferenceProvider();

        /// <summary>
        /// Function called by FOP to get the FilePropertyService implementation for this provider.
        /// </summary>
        public override IFilePropertyService FilePropertyService => new FilePropertyProvider();

        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            // Builds a fresh configuration object on each call, but every one shares the static
            // Configuration field.
            return new _3dsMaxProviderConfiguration();
        }

    }
}
