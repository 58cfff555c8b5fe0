/*
 * Implements IProtobufFactory by forwarding each method's arguments, in the same order, to the
 * matching message constructor and returning the new object. The factory itself does no validation
 * or caching, so null or out-of-range arguments reach the constructors as given, and each call
 * yields a distinct instance. The only state is the Empty property, created once when the factory
 * is constructed and handed to every caller. The class has no access modifier and is therefore
 * internal, so code outside this assembly reaches it only through IProtobufFactory, as registered
 * by AddProtobufs.
 */
using Google.Protobuf.Collections;
using Google.Rpc;
using System;
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.Protobufs
{
    sealed class ProtobufFactory : IProtobufFactory
    {
        /// <summary>
        /// Parameterless and empty, so the dependency injection container can create the singleton
        /// without resolving any other services.
        /// </summary>
        public ProtobufFactory()
        {
        }

        /// <summary>
        /// options and defaultValue are the caller's RepeatedField objects; whether the message
        /// keeps them or copies them is up to the StringsCfg constructor.
        /// </summary>
        public StringsCfg CreateStringsCfg(RepeatedField<string> options, bool readOnly, RepeatedField<string> defaultValue)
            => new StringsCfg(options, readOnly, defaultValue);

        public EnabledStatusCfg CreateEnabledStatusCfg(RepeatedField<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus defaultValue)
            => new EnabledStatusCfg(options, value, readOnly, defaultValue);

        public Bytes CreateBytes(byte[] bytes) => new Bytes(bytes);

        /// <summary>
        /// new String(value) compiles only because String here resolves to this namespace's message
        /// type, which takes precedence over System.String from using System; System.String has no
        /// constructor taking a string.
        /// </summary>
        public String CreateString(string value) => new String(value);

        public Bool CreateBool(bool value) => new Bool(value);
        
        public BoolCfg CreateBoolCfg(RepeatedField<bool> options, bool value, bool readOnly, bool defaultValue) => new BoolCfg(options, value, readOnly, defaultValue);

        /// <summary>
        /// Example: minimum 1, maximum 10 and value 50 are accepted here unchanged; any range check
        /// can happen only inside IntegerCfg.
        /// </summary>
        public IntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
            => new IntegerCfg(minimum, maximum, value, readOnly, defaultValue);

        public ProcessesTypeCfg CreateProcessesTypeCfg(RepeatedField<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType defaultValue)
            => new ProcessesTypeCfg(options, value, readOnly, defaultValue);

        /// <summary>
        /// All ten arguments go through positionally; dataType and resultDataType share a type, so
        /// swapping them would still compile.
        /// </summary>
        public ProviderProperty CreateProviderProperty(string name, System.Guid id, PropertyDataType dataType, string description, bool isPublic, bool readOnly,
            string defaultValue, string resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal)
            => new ProviderProperty(name, id, dataType, description, isPublic, readOnly,
                defaultValue, resultPropertyName, resultDataType, resultIsGlobal);

        public BlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, RepeatedField<string> blockFilterNames)
            => new BlockPropertyCfg(supportsBlockProperty, blockFilterNames);

        public FilePropertyIn CreateFilePropertyIn(string propId, string propSetId,
            DataTypeEnum propertyDataType, object value) => new FilePropertyIn(propId, propSetId, propertyDataType, value);

        public FilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string providerCustomCfgFilePath, BlockPropertyCfg blockPropertyCfg)
            => new FilePropertyServiceCustomConfiguration(providerCustomCfgFilePath, blockPropertyCfg);

        public FilePropertyServiceCustomConfigurationMessage CreateFilePropertyServiceCustomConfigurationMessage(
            FilePropertyServiceCustomConfiguration filePropertyServiceCustomConfiguration)
            => new FilePropertyServiceCustomConfigurationMessage(filePropertyServiceCustomConfiguration);

        /// <summary>
        /// A null providerId is forwarded as null; no default Guid is substituted.
        /// </summary>
        public FileReferenceIn CreateFileReferenceIn(string refId, string path, System.Guid? providerId) => new FileReferenceIn(refId, path, providerId);

        public SourceFile CreateSourceFile(string name) => new SourceFile(name);

        /// <summary>
        /// success and rpcStatus are independent arguments, and nothing here ties them together;
        /// for example, success true with a non-null status is passed on as is.
        /// </summary>
        public FilePropertyDefinitionResult CreateFilePropertyDefinitionResult(
            FileProperty filePropertyDefinition, bool success, Status rpcStatus)
            => new FilePropertyDefinitionResult(filePropertyDefinition, success, rpcStatus);

        /// <summary>
        /// Fifteen positional arguments: value and tag are both object, and several others are
        /// strings or bools, so a misordered call still compiles. The Status goes in last as the
        /// exception argument.
        /// </summary>
        public FileProperty CreateFileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, 
            string displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, 
            string globalKey, object tag, string providerId, bool isDefined, Status exception)
            => new FileProperty(propId, propSetId, propertyDataType, value, name, displayName, readWrite, canRemove, canCreateNew,
                classification, globalKey, tag, providerId, isDefined, exception);

        /// <summary>
        /// The result lists, processed status and rpc status all come from the caller; this method
        /// adds no entries and sets no value of its own.
        /// </summary>
        public GetFilePropertiesResult CreateGetFilePropertiesResult(
            RepeatedField<FileProperty> fileProperties, RepeatedField<ProviderPropertyResult> resultProperties,
            ProcessedStatus processedStatus, Status rpcStatus)
            => new GetFilePropertiesResult(fileProperties, resultProperties, processedStatus, rpcStatus);

        public UpdateFilePropertiesResult CreateUpdateFilePropertiesResult(
            RepeatedField<UpdatedFileProperty> updatedFileProperties,
            RepeatedField<ProviderPropertyResult> providerPropertyResults,
            ProcessedStatus processedStatus, Status rpcStatus)
            => new UpdateFilePropertiesResult(updatedFileProperties, providerPropertyResults, processedStatus, rpcStatus);

        public UpdateReferencesResult CreateUpdateReferencesResult(RepeatedField<UpdatedFileReference> updatedReferences,
            RepeatedField<ProviderPropertyResult> resultProperties, Status rpcStatus)
            => new UpdateReferencesResult(updatedReferences, resultProperties, rpcStatus);

        public FileReference CreateFileReference(string refId, string path, string storedPath,
            UpdateSupport updateSupportType, MapField<string, string> metadata) =>
            new FileReference(refId, path, storedPath, updateSupportType, metadata);

        public GetReferencesResult CreateGetReferencesResult(RepeatedField<FileReference> references,
            RepeatedField<ProviderPropertyResult> resultProperties, Status rpcStatus, bool isCacheable)
            => new GetReferencesResult(references, resultProperties, rpcStatus, isCacheable);

        /// <summary>
        /// status may be null, meaning no TraceEventType is given, and it is forwarded without a
        /// default.
        /// </summary>
        public ProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal,
            Nullable<System.Diagnostics.TraceEventType> status, string statusMessage)
            => new ProviderPropertyResult(name, value, isGlobal, status, statusMessage);

        public UpdatedFileProperty CreateUpdatedFileProperty(FileProperty property, FileState status, string description, Status rpcStatus)
            => new UpdatedFileProperty(property, status, description, rpcStatus);

        public UpdatedFileReference CreateUpdatedFileReference(FileReference reference, FileState status, string description, Status rpcStatus)
           => new UpdatedFileReference(reference, status, description, rpcStatus);

        /// <summary>
        /// Bundles the logger, the configuration service and a CustomConfiguration, such as one
        /// from CreateCustomConfiguration, into one context object.
        /// </summary>
        public InitializationContext CreateInitializationContext(ILogger logger, IConfigurationService configurationService,
            CustomConfiguration customConfiguration) =>
            new InitializationContext(logger, configurationService, customConfiguration);

        public CustomConfiguration CreateCustomConfiguration(string providerCustomConfigurationFilePath) =>
            new CustomConfiguration(providerCustomConfigurationFilePath);

        public GetReferencesMessage CreateGetReferencesMessage(SourceFile sourceFile, MapField<string, string> properties) =>
            new GetReferencesMessage(sourceFile, properties);

        /// <summary>
        /// Parameter order is values then properties, and that order is kept in the constructor
        /// call.
        /// </summary>
        public PropertiesMessage CreatePropertiesMessage(RepeatedField<string> values, RepeatedField<ProviderProperty> properties) =>
            new PropertiesMessage(values, properties);

        public UpdateReferencesMessage CreateUpdateReferencesMessage(SourceFile file, RepeatedField<FileReferenceIn> references,
            MapField<string, string> properties) =>
            new UpdateReferencesMessage(file, references, properties);

        public GetFilePropertiesMessage CreateGetFilePropertiesMessage(SourceFile file, MapField<string, string> properties) =>
            new GetFilePropertiesMessage(file, properties);

        /// <summary>
        /// Returns UpdateFilePropertiesMessage even though the method name says Updated, so search
        /// by the message type when tracing callers.
        /// </summary>
        public UpdateFilePropertiesMessage CreateUpdatedFilePropertiesMessage(SourceFile file,
            RepeatedField<FilePropertyIn> fileProperties, MapField<string, string> properties) =>
            new UpdateFilePropertiesMessage(file, fileProperties, properties);

        /// <summary>
        /// Here the order is properties then values, and the ThisPropertiesMessage constructor call
        /// keeps it.
        /// </summary>
        public ThisPropertiesMessage CreateThisPropertiesMessage(RepeatedField<ProviderProperty> properties, RepeatedField<string> values)
            => new ThisPropertiesMessage(properties, values);

        public CreateCustomPropertyDefinitionMessage CreateCreateCustomPropertyDefinitionMessage(string displayName, DataTypeEnum dataType)
            => new CreateCustomPropertyDefinitionMessage(displayName, dataType);

        public GetFilePropertyDefinitionMessage CreateGetFilePropertyDefinitionMessage(string propId, string propSetId, DataTypeEnum dataType)
            => new GetFilePropertyDefinitionMessage(propId, propSetId, dataType);

        /// <summary>
        /// Eight configuration parts are forwarded in order. filteredExtensions,
        /// supportedExtentionsCfg and unsupportedExtensionsCfg are all StringsCfg, and the two
        /// BoolCfg values are also interchangeable by type, so argument order matters.
        /// </summary>
        public FileReferenceServiceConfigurationMessage CreateFileReferenceServiceConfigurationMessage(StringsCfg filteredExtensions,
            EnabledStatusCfg enabledStatusCfg, BoolCfg cacheEnabledCfg, BoolCfg threadSafeCfg, StringsCfg supportedExtentionsCfg,
            StringsCfg unsupportedExtensionsCfg, IntegerCfg priorityCfg, RepeatedField<ProviderProperty> providerProperties)
            => new FileReferenceServiceConfigurationMessage(filteredExtensions, enabledStatusCfg,
                cacheEnabledCfg, threadSafeCfg, supportedExtentionsCfg, unsupportedExtensionsCfg, priorityCfg, providerProperties);

        /// <summary>
        /// Initialized once per factory instance, and the factory is registered as a singleton, so
        /// callers share this one object rather than getting a new message per use.
        /// </summary>
        public Empty Empty { get; } = new Empty();
    }
}
