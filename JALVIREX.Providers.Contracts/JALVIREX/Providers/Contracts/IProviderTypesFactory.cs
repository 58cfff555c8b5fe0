using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IProviderTypesFactory
    {
        IBlockFilterCfgMgr CreateBlockFilterCfgMgr(string filePath);
        IFileThumbnailSourceCfg CreateFileThumbnailSourceCfg(string enabled, string optimizedQuality, string maxSize, string allowScaleUp);
        IConfigurationService CreateConfigurationService(JALVIREX.AddIns.Contracts.IConfigurationService addInConfigurationService, IProviderContext providerContext);
        ICustomPropertyCfg CreateCustomPropertyCfg(bool supported, string propertySetId, IEnumerable<DataTypeEnum> dataTypes);
        IDefaultFilePropDefAttributes CreateDefaultFilePropDefAttributes(ReadWriteEnum? readWrite, bool? canCreateNew, ClassificationEnum? classification, string displayNameSuffix);
        IFilePropDef CreateFilePropDef(string id, DataTypeEnum dataType, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, string displayName, string displayNameSuffix, ClassificationEnum classification, string globalKey);
        IKnownPropertySetConfiguration CreateKnownPropertySetConfiguration(string propSetId, IEnumerable<DataTypeEnum> supportedDataTypes, IDefaultFilePropDefAttributes defaultAttributes, IEnumerable<IFilePropDef> filePropDefs);
        IUnknownPropertySetConfiguration CreateUnknownPropertySetConfiguration(IEnumerable<DataTypeEnum> supportedDataTypes, IDefaultFilePropDefAttributes defaultAttributes, bool supported);
        IWindowsShellThumbnailSourceCfg CreateWindowsShellThumbnailSourceCfg(string enabled, string optimizedQuality, string maxSize);
    }
}
