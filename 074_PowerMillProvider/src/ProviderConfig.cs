/*
 * Configuration add-in that reports the display name, version, unique id and brand logo, and hands
 * out one shared static ProviderConfiguration. The static constructor loads the logo bytes once
 * from the embedded resource. FileReferenceServiceConfiguration builds a new
 * FileReferenceServiceConfig on each read, which reads Configuration.ReferenceService.
 */
using System.AddIn;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using Autodesk.Common.Windows.Extensions;

namespace PowerMillProvider
{
    [AddIn(Identity.ProviderName,
        Description = Identity.Description_ProviderCfg,
        Publisher = Identity.Publisher,
        Version = Identity.Version)]
    public class ProviderConfig : ProviderConfigurationBase, IFileOperationProviderConfiguration
    {

        private static readonly byte[] brandLogo;
        internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

        static ProviderConfig()
        {
            try
            {
                // An exception escaping a static constructor would make the whole type unusable;
                // catching it here leaves BrandLogo null while the other members still work.
                brandLogo = Resource.file.ToByteArray();
            }
            catch { }
        }

        public override string DisplayName => Identity.DisplayName;

        public override byte[] BrandLogo => brandLogo;
        public override Guid UniqueId => Identity.ProviderId;

        public override string Version => Identity.Version;

        protected override ProviderConfiguration GetProviderConfiguration()
        {
            return Configuration;
        }

        public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => new FileReferenceServiceConfig();
        public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => null;
    }

}
