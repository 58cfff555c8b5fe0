/*
 * Declares one creation method per message type used by the add-in contracts, plus an Empty
 * property. Each method takes the message's fields as arguments and returns a new message.
 * ProtobufFactory implements it by forwarding the arguments to constructors, and AddProtobufs
 * registers it as a singleton, so callers resolve this interface rather than building messages
 * directly. Configuration parts (the Cfg types and ProviderProperty) feed the configuration
 * messages. SourceFile and the In types feed request messages. Result methods take a Status, so a
 * failure can be reported alongside the data.
 */
using System;
using JALVIREX.AddIns.Contracts;
using Google.Protobuf.Collections;
using Google.Rpc;

namespace JALVIREX.AddIns.Protobufs
{
    public interface IProtobufFactory
    {
        /// <summary>
        /// StringsCfg takes no current value, unlike the other Cfg methods; it takes only options,
        /// the read-only flag and a list default.
        /// </summary>
        StringsCfg CreateStringsCfg(RepeatedField<string> options, bool readOnly, RepeatedField<string> defaultValue);
        EnabledStatusCfg CreateEnabledStatusCfg(RepeatedField<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus defaultValue);
        /// <summary>
        /// A single instance per factory, rather than a new one per call.
        /// </summary>
        Empty Empty { get; }
        Bytes CreateBytes(byte[] bytes);
        /// <summary>
        /// Returns the namespace's String message type, not System.String; the plain string
        /// parameter is passed to its constructor.
        /// </summary>
        String CreateString(string value);
        Bool CreateBool(bool value);
        BoolCfg CreateBoolCfg(RepeatedField<bool> options, bool value, bool readOnly, bool defaultValue);
        /// <summary>
        /// minimum and maximum are passed through unchecked, and the factory does not test whether
        /// value or defaultValue lies between them.
        /// </summary>
        IntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue);
        ProcessesTypeCfg CreateProcessesTypeCfg(RepeatedField<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType defaultValue);
        ProviderProperty CreateProviderProperty(string name, System.Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal);
        BlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, RepeatedField<string> blockFilterNames);
        /// <summary>
        /// value is typed object, so its conversion into the message is left to the FilePropertyIn
        /// constructor.
        /// </summary>
        FilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value);

        FilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(
            string providerCustomCfgFilePath,
            BlockPropertyCfg blockPropertyCfg);

        FilePropertyServiceCustomConfigurationMessage CreateFilePropertyServiceCustomConfigurationMessage(
            FilePropertyServiceCustomConfiguration filePropertyServiceCustomConfiguration);
        /// <summary>
        /// providerId is nullable and is passed on as given, null included.
        /// </summary>
        FileReferenceIn CreateFileReferenceIn(string refId, string path, System.Guid? providerId);
        SourceFile CreateSourceFile(string name);
        FilePropertyDefinitionResult CreateFilePropertyDefinitionResult(FileProperty filePropertyDefinition, bool success, Status rpcStatus);
        /// <summary>
        /// The Status parameter named exception carries an error for this one property, separate
        /// from the status that the result methods take.
        /// </summary>
        FileProperty CreateFileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name,
            string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification,
            string globalKey, object tag, string providerId, bool isDefined, Status exception);
        GetFilePropertiesResult CreateGetFilePropertiesResult(RepeatedField<FileProperty> fileProperties, RepeatedField<ProviderPropertyResult> resultProperties, ProcessedStatus processedStatus, Status rpcStatus);
        UpdateFilePropertiesResult CreateUpdateFilePropertiesResult(RepeatedField<UpdatedFileProperty> updatedFileProperties, RepeatedField<ProviderPropertyResult> providerPropertyResults, ProcessedStatus processedStatus, Status rpcStatus);
        UpdateReferencesResult CreateUpdateReferencesResult(RepeatedField<UpdatedFileReference> updatedReferences, RepeatedField<ProviderPropertyResult> resultProperties, Status rpcStatus);
        FileReference CreateFileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, MapField<string, string> metadata);
        GetReferencesResult CreateGetReferencesResult(RepeatedField<FileReference> references, RepeatedField<ProviderPropertyResult> resultProperties, Status rpcStatus, bool isCacheable);
        /// <summary>
        /// status is a nullable TraceEventType, so a result may carry no severity at all.
        /// </summary>
        ProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal, Nullable<System.Diagnostics.TraceEventType> status, string statusMessage);
        UpdatedFileProperty CreateUpdatedFileProperty(FileProperty property, FileState status, string description, Status rpcStatus);
        UpdatedFileReference CreateUpdatedFileReference(FileReference reference, FileState status, string description, Status rpcStatus);
        InitializationContext CreateInitializationContext(ILogger logger, IConfigurationService configurationService, CustomConfiguration customConfiguration);
        CustomConfiguration CreateCustomConfiguration(string providerCustomConfigurationFilePath);
        GetReferencesMessage CreateGetReferencesMessage(SourceFile sourceFile, MapField<string, string> properties);
        PropertiesMessage CreatePropertiesMessage(RepeatedField<string> values, RepeatedField<ProviderProperty> properties);

        UpdateReferencesMessage CreateUpdateReferencesMessage(SourceFile file, RepeatedField<FileReferenceIn> references,
            MapField<string, string> properties);

        GetFilePropertiesMessage CreateGetFilePropertiesMessage(SourceFile file, MapField<string, string> properties);
        UpdateFilePropertiesMessage CreateUpdatedFilePropertiesMessage(SourceFile file, RepeatedField<FilePropertyIn> fileProperties, MapField<string, string> properties);
        /// <summary>
        /// Argument order is properties then values, the reverse of CreatePropertiesMessage;
        /// because the element types differ, a swapped call does not compile.
        /// </summary>
        ThisPropertiesMessage CreateThisPropertiesMessage(RepeatedField<ProviderProperty> properties, RepeatedField<string> values);

        CreateCustomPropertyDefinitionMessage CreateCreateCustomPropertyDefinitionMessage(string displayName,
            DataTypeEnum dataType);

        GetFilePropertyDefinitionMessage CreateGetFilePropertyDefinitionMessage(string propId, string propSetId,
            DataTypeEnum dataType);

        /// <summary>
        /// Assembles the file reference service configuration from the Cfg parts built by the
        /// methods above, plus the provider properties.
        /// </summary>
        FileReferenceServiceConfigurationMessage CreateFileReferenceServiceConfigurationMessage(StringsCfg filteredExtensions,
            EnabledStatusCfg enabledStatusCfg, BoolCfg cacheEnabledCfg, BoolCfg threadSafeCfg, StringsCfg supportedExtentionsCfg,
            StringsCfg unsupportedExtensionsCfg, IntegerCfg priorityCfg, RepeatedField<ProviderProperty> providerProperties);
    }
}
