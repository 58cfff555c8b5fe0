using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    /// <summary>
    /// The provider: reads and updates the properties of Open XML files; it gives no references.
    /// </summary>
    public class MSOfficeOpenXmlProvider : FileOperationProviderBase, IFileOperationProvider
    {
        private readonly FilePropertyProvider filePropertyService;

        public MSOfficeOpenXmlProvider(ILogging logging)
        {
            MSOfficeOpenXmlFileOperationProviderStaticInitialization.Initialize();
            filePropertyService = new FilePropertyProvider(logging);
        }

        public override IFileReferenceService FileReferenceService => null;

        public override IFilePropertyService FilePropertyService => filePropertyService;

        public override IFileOperationProviderConfiguration GetProviderConfiguration()
        {
            return new MSOfficeOpenXmlProviderConfiguration();
        }
    }
}
