using Autodesk.Common.Globalize;
using JALVIREX.AddIns.FileOperationProviders.PowerMill.FileReference;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill
{
    /// <summary>
    /// Supplies the file-reference service and configuration for the host; it has no file-property
    /// service, so that getter returns null.
    /// </summary>
    public class PowerMillProvider : FileOperationProviderBase
    {
        /// <summary>
        /// Invokes <see cref="AssemblyCultureSingleton"/> to initialize default cultures
        /// with default props.
        /// </summary>
        public PowerMillProvider()
        {
            // Runs in the constructor so the cultures are set before any service or configuration
            // is requested from this provider.
            AssemblyCultureSingleton.Initialize();
        }

        /// <summary>
        /// Getter for <see cref="IFileReferenceService"/> service.
        /// </summary>
        public override IFileReferenceService FileReferenceService => new FileReferenceProvider();

        /// <summary>
        /// Getter for <see cref="IFilePropertyService"/> service.
        /// </summary>
        public override IFilePropertyService FilePropertyService => null;

        /// <summary>
        /// Getter for provider configuration.
        /// </summary>
        /// <returns>Returns <see cref="IFileOperationProviderConfiguration"/>  </returns>
        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            // A new configuration object is returned on each call, but every instance hands back
            // the same static configuration data.
            return new PowerMillProviderConfiguration();
        }

        /// <summary>
        /// Represents <see cref="AppDomainCultureSingletonBase{T}"/> cultures
        /// which initiates with providers context.
        /// </summary>
        internal class AssemblyCultureSingleton : AppDomainCultureSingletonBase<AssemblyCultureSingleton>
        {
        }
    }
}
