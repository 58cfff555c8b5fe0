using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.Common;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils
{
    /// <summary>
    /// The work behind a file property service view, done either the add-in framework way or the service collection way.
    /// </summary>
    internal interface IFilePropertyServiceBaseInternal
    {
        IFilePropertyCfgMgr FilePropertyConfiguration { get; }
        IFileThumbnailSourceCfg FileThumbnailSourceCfg { get; }
        IWindowsShellThumbnailSourceCfg WindowsShellThumbnailSourceCfg { get; }
        bool SupportsBlockProperty { get; }
        bool SupportsUpdate { get; }
        void Initialize(IFilePropertyServiceCustomConfiguration customConfig);
        IFilePropertyServiceCustomConfiguration GetCustomConfiguration();
        void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig);
        GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties);
        UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties);
        FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType);
        FilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType);
        UpdateFilePropertiesResult CreateCustomFileProperties(SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance);
        byte[] GetThumbnailPropertyValue(string fileName, ProviderPropertyManagerInstance propertyManagerInstance, List<JALVIREX.AddIns.Contracts.IProviderPropertyResult> resultProps);
        void SetProperties(ProviderProperty[] properties, IList<string> values);
        void UpdateProperties(ProviderProperty[] properties, IList<string> values);
    }
}
