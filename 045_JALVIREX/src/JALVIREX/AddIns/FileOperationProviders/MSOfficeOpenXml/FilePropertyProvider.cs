using System;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.Common;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;
using ProcessedStatus = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessedStatus;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    using FileProperty = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.FileProperty;

    /// <summary>
    /// Property service of the provider: core, extended and custom properties through FilePropertyManager.
    /// </summary>
    public class FilePropertyProvider : FilePropertyServiceBase
    {
        private readonly ILogging logging;

        public FilePropertyProvider(ILogging logging)
        {
            this.logging = logging;
        }

        public override string ProviderId => Identity.ProviderId.ToString("B").ToUpperInvariant();

        public override bool SupportsFilePropertiesUpdates => true;

        public override GetFilePropertiesResult GetFileProperties(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                var manager = new FilePropertyManager(logging);
                manager.SetPropertyTypeOptions(OfficeOpenXmlPropertyType.All);
                var properties = manager.GetFileProperties(file, FilePropertyConfiguration, ProviderId);
                return new GetFilePropertiesResult(properties.ToArray(), Array.Empty<ProviderPropertyResult>(), ProcessedStatus.Processed, null);
            }
            catch (Exception ex)
            {
                return new GetFilePropertiesResult(Array.Empty<FileProperty>(), Array.Empty<ProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, ex);
            }
        }

        public override UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            return new FilePropertyManager(logging).UpdateFileProperties(file, fileProperties, this);
        }

        protected override byte[] GetThumbnailPropertyValueFromFile(string fileName)
        {
            return new FilePropertyManager(logging).GetThumbnailData(fileName);
        }
    }
}
