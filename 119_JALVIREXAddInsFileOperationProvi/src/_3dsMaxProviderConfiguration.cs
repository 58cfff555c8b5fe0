/*
 * Declares the provider's capabilities to the framework: display name, brand logo, id and version
 * from Identity, and one shared ProviderConfiguration. The reference-service configuration is a
 * new FileReferenceServiceConfig on every read, which reads its section from that shared
 * Configuration. No file-property service configuration is supplied.
 */
using Autodesk.Common.Windows.Extensions;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference;
using System;
using System.IO;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax
{
    /// <summary>
    /// Class used to declare the provider capabilities.
    /// The Configuration expressed here defines what the provider capabilities are.
    /// </summary>
    public class _3dsMaxProviderConfiguration : ProviderConfigurationBase, IFileOperationProviderConfiguration
    {
        /// <summary>
        /// Stays null unless the static constructor succeeds in converting the embedded icon. In
        /// that case BrandLogo returns null.
        /// </summary>
        private static readonly byte[] brandLogo = default;

        /// <summary>
        /// The single instance shared by this class and both service configuration classes, which
        /// each read their own section from it.
        /// </summary>
        internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

        static _3dsMaxProviderConfiguration()
        {
            try
            {
                // Any failure while loading or converting the icon is swallowed, so a missing
                // resource never stops the type from initializing.
                brandLogo = Resource.file.ToByteArray();
            }
            catch
            {
            }
        }
        public override string DisplayName => "Autodesk 3dsMax® plugin for JALVIREX";

        public override byte[] BrandLogo => brandLogo;

        public override Guid UniqueId => Identity.ProviderId;

        public override string Version => Identity.Version;

        protected override ProviderConfiguration GetProviderConfiguration()
        {
            return Configuration;
        }

        #region Reference service configuration

        /// <summary>
        /// A new configuration object on each read, all of them backed by the same static
        /// Configuration.
        /// </summary>
        public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => new FileReferenceServiceConfig();

        #endregion


        #region File properties service configuration

        /// <summary>
        /// The property always returns null, so no file-property service configuration is supplied
        /// here.
        /// </summary>
        public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => null;

        #endregion
    }
}
