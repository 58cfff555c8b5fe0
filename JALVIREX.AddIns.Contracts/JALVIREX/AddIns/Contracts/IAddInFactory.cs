using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IAddInFactory
    {
        IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, IEnumerable<string> blockFilterNames);
        IBoolCfg CreateBoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue);
        IEnabledStatusCfg CreateEnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool isReadOnly, EnabledStatus defaultValue);
        IFileProperty CreateFileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string globalKey, object tag, string providerId, bool isDefined, Exception exception);
        IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value);
        IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string providerCustomCfgFilePath, IBlockPropertyCfg blockPropertyCfg);
        IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string providerCustomCfgFilePath);
        IFileReferenceIn CreateFileReferenceIn(string refId, string path, Guid? providerId);
        IIntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue);
        IProviderProperty CreateProviderProperty(string name, Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal);
        ISourceFile CreateSourceFile(string name);
        IStringsCfg CreateStringsCfg(IEnumerable<string> value, bool readOnly, IEnumerable<string> defaultValue);
        IFileReferenceServiceConfiguration CreateFileReferenceServiceConfiguration(IStringsCfg filteredExtensions, IEnabledStatusCfg enabledStatusCfg, IBoolCfg cacheEnabledCfg, IBoolCfg threadSafeCfg, IStringsCfg supportedExtentionsCfg, IStringsCfg unsupportedExtensionsCfg, IIntegerCfg priorityCfg, IEnumerable<IProviderProperty> providerProperties);
        IFileReference CreateFileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, IDictionary<string, string> metadata);
        IFilePropertyDefinitionResult CreateFilePropertyDefinitionResult(IFileProperty filePropertyDefinition, bool success, Exception exception);
        IGetFilePropertiesResult CreateGetFilePropertiesResult(IEnumerable<IFileProperty> fileProperties, IEnumerable<IProviderPropertyResult> resultProperties, ProcessedStatus processedStatus, Exception exception);
        IGetReferencesResult CreateGetReferencesResult(IEnumerable<IFileReference> references, IEnumerable<IProviderPropertyResult> resultProperties, Exception exception, bool isCacheable);
        IProcessesTypeCfg CreateProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType defaultValue);
        IProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status, string statusMessage);
        IUpdatedFileProperty CreateUpdatedFileProperty(IFileProperty property, FileState status, string description, Exception exception);
        IUpdatedFileReference CreateUpdatedFileReference(IFileReference reference, FileState status, string description, Exception exception);
        IUpdateFilePropertiesResult CreateUpdateFilePropertiesResult(IEnumerable<IUpdatedFileProperty> updatedFileProperties, IEnumerable<IProviderPropertyResult> providerPropertyResults, ProcessedStatus processedStatus, Exception exception);
        IUpdateReferencesResult CreateUpdateReferencesResult(IEnumerable<IUpdatedFileReference> updatedReferences, IEnumerable<IProviderPropertyResult> resultProperties, Exception exception);
    }
}
