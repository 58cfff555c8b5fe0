using Autodesk.Common.Windows.Extensions;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System;
using System.AddIn;
using fr = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using fp = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace OMVProvider
{
    /// <summary>
    /// This is a separate add-in entry point that describes the provider before it connects. It
    /// shares the identity values with Provider.
    /// </summary>
    [AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_ProviderCfg, Publisher = Identity.Publisher)]
    public class ProviderConfig : ProviderConfigurationBase, IFileOperationProviderConfiguration
    {
        #region Class

        #region Methods

        /// <summary>
        /// The logo is loaded once for the type. Any failure is swallowed, so BrandLogo then
        /// returns null instead of blocking the add-in from loading.
        /// </summary>
        static ProviderConfig()
        {
            try
            {
                brandLogo = Resource.file.ToByteArray();
            }
            catch
            {
            }
        }

        #endregion
        #endregion

        #region Instance

        #region Constants & Variables

        private static readonly byte[] brandLogo;

        /// <summary>
        /// Shared by all instances and by FileReferenceServiceConfig, so changes made through one
        /// are seen by all.
        /// </summary>
        internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

        #endregion

        #region Properties

        /// <summary>
        /// The name of a provider displayed before connecting to the file operation service.
        /// </summary>
        public override string DisplayName
        {
            get { return Identity.DisplayName; }
        }

        /// <summary>
        /// Branding logo byte array of size 32x32. Square-shaped.
        /// </summary>
        public override byte[] BrandLogo
        {
            // This may be null if loading the icon resource failed.
            get { return brandLogo; }
        }

        /// <summary>
        /// Provider Id.
        /// </summary>
        public override Guid UniqueId
        {
            get { return Identity.ProviderId; }
        }

        /// <summary>
        /// Version of the provider.
        /// Should be formatted as Major.Minor.Build.Revision like 1.0.0.0.
        /// </summary>
        public override string Version
        {
            get { return Identity.Version; }
        }


        protected override ProviderConfiguration GetProviderConfiguration()
        {
            return Configuration;
        }

        #endregion
        /// <summary>
        /// Retrieves the associated reference service configuration info.
        /// </summary>
        public override fr.IFileReferenceServiceConfiguration FileReferenceServiceConfiguration
        {
            // Each access returns a new configuration object, but they all rely on the same static
            // Configuration.
            get { return new FileReferenceServiceConfig(); }
        }

        /// <summary>
        /// Retrieves the associated property service configuration info.
        /// </summary>
        public override fp.IFilePropertyServiceConfiguration FilePropertyServiceConfiguration
        {
            // No property service configuration is provided, which agrees with
            // Provider.FilePropertyService.
            get { return null; }
        }
        #endregion Instance
    }
}
