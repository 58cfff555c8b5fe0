using Autodesk.Common.Windows.Extensions;
using JALVIREX.AddIns.FileOperationProviders.PowerMill.FileReference;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using System;

namespace JALVIREX.AddIns.FileOperationProviders.PowerMill
{
    /// <summary>
    /// Display name, version and identity are fixed values; only the logo is loaded, once, by the
    /// static constructor.
    /// </summary>
    public class PowerMillProviderConfiguration : ProviderConfigurationBase
    {
        /// <summary>
        /// Logo to represent the provider.
        /// </summary>
        private static readonly byte[] brandLogo;

        /// <summary>
        /// Provider configuration.
        /// </summary>
        internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

        /// <summary>
        /// Getter for display name of the provider as <see cref="string"/>.
        /// </summary>
        public override string DisplayName => "PowerMillProvider";

        /// <summary>
        /// Getter for brand logo as <see cref="byte[]"/>.
        /// </summary>
        public override byte[] BrandLogo => brandLogo;

        /// <summary>
        /// Getter for provider Unique Id as <see cref="Guid"/>.
        /// </summary>
        public override Guid UniqueId => Identity.ProviderId;

        /// <summary>
        /// Getter for provider version as <see cref="string"/>.
        /// </summary>
        public override string Version => "1.0.0.0";

        /// <summary>
        /// Getter for providers configuration.
        /// </summary>
        /// <returns>Returns <see cref="ProviderConfiguration"/>.</returns>
        protected override ProviderConfiguration GetProviderConfiguration()
        {
            // Returns the one shared static instance, so changes made through it are seen by every
            // configuration object and by the reference service config.
            return Configuration;
        }

        /// <summary>
        /// Method to provide file reference service implementation as a part
        /// of provider configuration.
        /// </summary>
        public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => new FileReferenceServiceConfig();

        /// <summary>
        /// Method to have file properties service implementation as a part
        /// of provider configuration.
        /// </summary>
        public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => null;

        /// <summary>
        /// Runs once per app domain before the first use of this type, so the logo is read a single
        /// time.
        /// </summary>
        static PowerMillProviderConfiguration()
        {
            //embed provider logo
            try
            {
                // Any failure while reading the embedded resource is swallowed, which leaves the
                // logo null rather than stopping the provider from loading.
                brandLogo = global::JALVIREX.AddIns.FileOperationProviders.PowerMill.Resource.file.ToByteArray();
            }
            catch
            {

            }
        }
    }
}
