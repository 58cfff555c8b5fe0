/*
 * Describes the add-in to the host. The display name, version and unique id come from Identity
 * constants. A static constructor builds one shared ProviderConfiguration, which both
 * GetProviderConfiguration and FileReferenceServiceConfig read. Reference-service configuration is
 * offered, while file-property configuration is not.
 */
using System;
using System.AddIn;
using Autodesk.Common.Windows.Extensions;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace VREDProvider
{
    [AddIn(Identity.ProviderName, Version = Identity.Version, Description = Identity.Description_Provider, Publisher = Identity.Publisher)]
    public class ProviderConfig : ProviderConfigurationBase, IFileOperationProviderConfiguration
    {
        private static readonly byte[] brandLogo;
        internal static readonly ProviderConfiguration Configuration;

        static ProviderConfig()
        {
            // Created before the logo load, so the shared configuration exists even if reading the
            // resource fails.
            Configuration = new ProviderConfiguration();
            try
            {
                // Any exception is swallowed, which leaves brandLogo null, and BrandLogo then
                // returns null.
                brandLogo = Resource.file.ToByteArray();
            }
            catch { }
        }

        public override string DisplayName
        {
            get { return Identity.DisplayName; }
        }

        public override byte[] BrandLogo
        {
            get { return brandLogo; }
        }

        public override Guid UniqueId
        {
            get { return Identity.ProviderId; }
        }

        public override string Version
        {
            get { return Identity.Version; }
        }


        protected override ProviderConfiguration GetProviderConfiguration()
        {
            return Configuration;
        }

        public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration
        {
            get
            {
                // A new wrapper is made on each access, but every wrapper reads the same static
                // Configuration.
                return new FileReferenceServiceConfig();
            }
        }

        //Currently we are not using these methods.
        //Leaving their implementation empty, hence the null returns.
        public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration
        {
            get
            {
                // Null means there is no property service configuration, which matches
                // Provider.FilePropertyService returning null.
                return null;
            }
        }
    }
}
