using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// The provider's capabilities: a file property service, no reference service.
    /// </summary>
    public class MSOfficeOpenXmlProviderConfiguration : ProviderConfigurationBase
    {
        internal static readonly ProviderConfiguration Configuration = new ProviderConfiguration();

        public override string DisplayName => Identity.DisplayName;

        public override Guid UniqueId => Identity.ProviderId;

        public override string Version => "1.0.0.0";

        protected override ProviderConfiguration GetProviderConfiguration()
        {
            return Configuration;
        }

        public override IFileReferenceServiceConfiguration FileReferenceServiceConfiguration => null;

        public override IFilePropertyServiceConfiguration FilePropertyServiceConfiguration => new FilePropertyServiceConfig();
    }
}
