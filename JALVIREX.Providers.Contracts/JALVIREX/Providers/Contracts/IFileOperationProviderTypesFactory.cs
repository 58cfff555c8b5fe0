using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IFileOperationProviderTypesFactory
    {
        IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, IEnumerable<string> blockFilterNames);
        IBoolCfg CreateBoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue);
        IEnabledStatusCfg CreateEnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus defaultValue);
        IFileProperty CreateFileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string globalKey, object tag, string providerId, bool isDefined, Exception exception = null);
        IFilePropertyDefinitionResult CreateFilePropertyDefinitionResult(IFileProperty filePropertyDefinition, bool success, Exception exception);
        IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value);
        IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string configFileLocation);
        IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string configFileLocation, IBlockPropertyCfg blockPropertyCfg);
        IFileReference CreateFileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, IDictionary<string, string> metadata = null);
        IFileReferenceIn CreateFileReferenceIn(string refId, string path, Guid? providerId);
        IGetFilePropertiesResult CreateGetFilePropertiesResult(IEnumerable<IFileProperty> fileProperties, IEnumerable<IProviderPropertyResult> resultProperties, ProcessedStatus processedStatus, Exception exception);
        IGetReferencesResult CreateGetReferencesResult(IEnumerable<IFileReference> references, IEnumerable<IProviderPropertyResult> resultProperties, Exception exception = null, bool isCacheable = false);
        IGetReferencesResult CreateGetReferencesResult();
        IIntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue);
        IProcessesTypeCfg CreateProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType defaultValue);
        IProviderProperty CreateProviderProperty(string name, Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal);
        IProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status, string statusMessage);
        ISourceFile CreateSourceFile(string name);
        IStringsCfg CreateStringsCfg(IEnumerable<string> options, bool readOnly, IEnumerable<string> defaultValue);
        IUpdatedFileProperty CreateUpdatedFileProperty(IFileProperty property, FileState status, string description, Exception exception);
        IUpdatedFileReference CreateUpdatedFileReference(IFileReference reference, FileState status, string description, Exception exception);
        IUpdateFilePropertiesResult CreateUpdateFilePropertiesResult(IEnumerable<IUpdatedFileProperty> updatedFileProperties, IEnumerable<IProviderPropertyResult> providerPropertyResults, ProcessedStatus processedStatus, Exception exception);
        IUpdateReferencesResult CreateUpdateReferencesResult(IEnumerable<IUpdatedFileReference> updatedReferences, IEnumerable<IProviderPropertyResult> resultProperties, Exception exception = null);
    }
}
