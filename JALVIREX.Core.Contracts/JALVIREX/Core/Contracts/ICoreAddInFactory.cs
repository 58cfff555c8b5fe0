using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.Contracts
{
    /// <summary>Makes the contract objects the host hands to the add-ins.</summary>
    public interface ICoreAddInFactory
    {
        IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, IEnumerable<string> blockFilterNames);
        IBoolCfg CreateBoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue);
        IEnabledStatusCfg CreateEnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool isReadOnly, EnabledStatus defaultValue);
        IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value);
        IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string providerCustomCfgFilePath, IBlockPropertyCfg blockPropertyCfg);
        IFileReferenceIn CreateFileReferenceIn(string refId, string path, Guid? providerId);
        IProviderProperty CreateProviderProperty(string name, Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal);
        ISourceFile CreateSourceFile(string name);
        IStringsCfg CreateStringsCfg(IEnumerable<string> value, bool readOnly, IEnumerable<string> defaultValue);
        IFileReferenceServiceConfiguration CreateFileReferenceServiceConfiguration(IStringsCfg filteredExtensions, IEnabledStatusCfg enabledStatusCfg, IBoolCfg cacheEnabledCfg, IBoolCfg threadSafeCfg, IStringsCfg supportedExtentionsCfg, IStringsCfg unsupportedExtensionsCfg, IIntegerCfg priorityCfg, IEnumerable<IProviderProperty> providerProperties);
    }
}
