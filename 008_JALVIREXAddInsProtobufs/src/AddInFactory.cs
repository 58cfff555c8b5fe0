/*
 * Builds the add-in contract objects (configs, file properties, file references and operation
 * results) by handing work to two injected factories. Inputs in contract form, such as IEnumerable
 * sequences, dictionaries and other contract interfaces, are first turned into protobuf types
 * (RepeatedField, MapField, message classes) by the contract-to-protobuf factory. The protobuf
 * factory then assembles the returned object from those parts. Exceptions are reduced to a
 * Google.Rpc.Status through the ToStatus extension before being passed on. Two configuration types
 * are constructed here directly from converted parts, and the class holds no state beyond the two
 * factories set at construction.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs.Extensions;
using Google.Protobuf.Collections;

namespace JALVIREX.AddIns.Protobufs
{
    /// <summary>
    /// The add-in factory creates JALVIREX.AddIns.Contracts
    /// classes from primitives. This class is internal in order to hide
    /// protobuf-specific message classes from the add-in developer
    /// (which should only know contract-classes)
    /// </summary>
    internal sealed class AddInFactory : IAddInFactory
    {
        /// <summary>
        /// Receives primitives and protobuf-typed parts (repeated fields, map fields, messages,
        /// statuses) and returns the contract interfaces this class hands out.
        /// </summary>
        private readonly IProtobufFactory _protobufFactory;
        /// <summary>
        /// Converts contract-side inputs into the protobuf types that the other factory and the
        /// message constructors here take as arguments.
        /// </summary>
        private readonly IContractToProtobufFactory _contractToProtoBufFactory;

        public AddInFactory(IProtobufFactory protobufFactory, IContractToProtobufFactory contractToProtoBufFactory)
        {
            _protobufFactory = protobufFactory;
            _contractToProtoBufFactory = contractToProtoBufFactory;
        }

        public IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, IEnumerable<string> blockFilterNames)
        {
            // The name sequence has to become a RepeatedField first, because the protobuf factory
            // takes the repeated field, not the IEnumerable.
            var blockFilterNamesField = _contractToProtoBufFactory.CreateRepeatedField<string>(blockFilterNames);
            IBlockPropertyCfg blockPropCfg = _protobufFactory.CreateBlockPropertyCfg(supportsBlockProperty, blockFilterNamesField);
            return blockPropCfg;
        }

        /// <summary>
        /// Uses the same two steps as the block property config: the allowed options become a
        /// RepeatedField, then value, readOnly and defaultValue pass through unchanged.
        /// </summary>
        public IBoolCfg CreateBoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue)
        {
            RepeatedField<bool> categoriesField = _contractToProtoBufFactory.CreateRepeatedField<bool>(options);
            IBoolCfg boolCfg = _protobufFactory.CreateBoolCfg(categoriesField, value, readOnly, defaultValue);
            return boolCfg;
        }

        public IEnabledStatusCfg CreateEnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool isReadOnly,
            EnabledStatus defaultValue)
        {
            RepeatedField<EnabledStatus> categoriesField = _contractToProtoBufFactory.CreateRepeatedField<EnabledStatus>(options);
            var enabledStatusCfg = _protobufFactory.CreateEnabledStatusCfg(categoriesField, value, isReadOnly, defaultValue);
            return enabledStatusCfg;
        }

        public IFileProperty CreateFileProperty(
            string propId,
            string propSetId,
            DataTypeEnum propertyDataType,
            object value,
            string name,
            string displayName,
            ReadWriteEnum readWrite,
            bool canRemove,
            bool canCreateNew,
            ClassificationEnum classification,
            string globalKey,
            object tag,
            string providerId,
            bool isDefined,
            Exception exception)
        {
            // The null-conditional call leaves rpcError null when no exception is given, so only a
            // failed property carries a status. Otherwise the exception is reduced to a
            // Google.Rpc.Status.
            Google.Rpc.Status rpcError = exception?.ToStatus();

            IFileProperty fileProperty = _protobufFactory.CreateFileProperty(propId,
                propSetId,
                propertyDataType,
                value, 
                name,
                displayName,
                readWrite,
                canRemove,
                canCreateNew,
                classification,
                globalKey,
                tag,
                providerId,
                isDefined,
                rpcError);
            return fileProperty;
        }

        public IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value)
        {
            IFilePropertyIn filePropertyIn = _protobufFactory.CreateFilePropertyIn(propId, propSetId, propertyDataType, value);
            return filePropertyIn;
        }

        public IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(
            string providerCustomCfgFilePath, 
            IBlockPropertyCfg blockPropertyCfg)
        {
            var cfg = _contractToProtoBufFactory.CreateBlockPropertyCfg(blockPropertyCfg);
            // This configuration object is built directly, not through the protobuf factory, from
            // the path and the converted block-property message.
            var filePropertyServiceCfg = new FilePropertyServiceCustomConfiguration(providerCustomCfgFilePath, cfg);
            return filePropertyServiceCfg;
        }

        public IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(
            string providerCustomCfgFilePath)
        {
            // This is the default when no block-property config is supplied: block properties are
            // unsupported and there are no filter names. The protobuf factory returns an
            // IBlockPropertyCfg, and the overload above converts it back through the
            // contract-to-protobuf factory, so both overloads end at the same constructor.
            var cfg = _protobufFactory.CreateBlockPropertyCfg(false, new RepeatedField<string>());
            IFilePropertyServiceCustomConfiguration filePropertyServiceCfg =
                CreateFilePropertyServiceCustomConfiguration(providerCustomCfgFilePath, cfg);
            return filePropertyServiceCfg;
        }

        public IFileReferenceIn CreateFileReferenceIn(string refId, string path, System.Guid? providerId)
        {
            // providerId is a nullable Guid and is passed on as is, including null.
            IFileReferenceIn fileReferenceIn = _protobufFactory.CreateFileReferenceIn(refId, path, providerId);
            return fileReferenceIn;
        }

        public IIntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
        {
            IIntegerCfg integerCfg = _protobufFactory.CreateIntegerCfg(minimum, maximum, value, readOnly, defaultValue);
            return integerCfg;
        }

        public IProviderProperty CreateProviderProperty(string name,
            System.Guid id,
            PropertyDataType dataType,
            string description,
            bool isPublic,
            bool readOnly,
            string defaultValue,
            string resultPropertyName,
            PropertyDataType resultDataType,
            bool resultIsGlobal)
        {
            var providerProperty = _protobufFactory.CreateProviderProperty(name,
                id,
                dataType,
                description,
                isPublic,
                readOnly,
                defaultValue,
                resultPropertyName,
                resultDataType,
                resultIsGlobal);
            return providerProperty;
        }

        public ISourceFile CreateSourceFile(string name)
        {
            var sourceFile = _protobufFactory.CreateSourceFile(name);
            return sourceFile;
        }

        public IStringsCfg CreateStringsCfg(IEnumerable<string> value, bool readOnly, IEnumerable<string> defaultValue)
        {
            // value and defaultValue are converted separately into two independent RepeatedFields,
            // and value becomes strCategories.
            RepeatedField<string> strCategories = _contractToProtoBufFactory.CreateRepeatedField<string>(value);
            RepeatedField<string> strDefaultValues = _contractToProtoBufFactory.CreateRepeatedField<string>(defaultValue);

            IStringsCfg stringsCfg = _protobufFactory.CreateStringsCfg(strCategories, readOnly, strDefaultValues);
            return stringsCfg;
        }

        public IFileReferenceServiceConfiguration CreateFileReferenceServiceConfiguration(IStringsCfg filteredExtensions,
            IEnabledStatusCfg enabledStatusCfg,
            IBoolCfg cacheEnabledCfg,
            IBoolCfg threadSafeCfg,
            IStringsCfg supportedExtentionsCfg,
            IStringsCfg unsupportedExtensionsCfg,
            IIntegerCfg priorityCfg,
            IEnumerable<IProviderProperty> providerProperties)
        {

            // Every contract-side config is converted to its protobuf counterpart before the
            // message is built. The three string configs all go through the same CreateStringsCfg
            // conversion.
            var filterExtensionsStrings = _contractToProtoBufFactory.CreateStringsCfg(filteredExtensions);
            var supportedExtensionsStrings = _contractToProtoBufFactory.CreateStringsCfg(supportedExtentionsCfg);
            var unsupportedExtensionsStrings = _contractToProtoBufFactory.CreateStringsCfg(unsupportedExtensionsCfg);

            var enabledStatusCfg1 = _contractToProtoBufFactory.CreateEnabledStatusCfg(enabledStatusCfg);
            var cacheEnabledBoolCfg = _contractToProtoBufFactory.CreateBoolCfg(cacheEnabledCfg);

            var threadSafeBoolCfg = _contractToProtoBufFactory.CreateBoolCfg(threadSafeCfg);

            var priorityIntegerCfg = _contractToProtoBufFactory.CreateIntegerCfg(priorityCfg);

            // The provider property sequence becomes a RepeatedField of protobuf provider
            // properties for the message constructor.
            var providerPropertiesRepeatedFields = _contractToProtoBufFactory.CreateProviderPropertiesRepeatedField(providerProperties);

            // Arguments follow the method's parameter order. The three string configs and the two
            // bool configs share types, so swapping two of them here would still compile but would
            // silently mix up the settings.
            return new FileReferenceServiceConfigurationMessage(
                filterExtensionsStrings,
                enabledStatusCfg1,
                cacheEnabledBoolCfg,
                threadSafeBoolCfg,
                supportedExtensionsStrings,
                unsupportedExtensionsStrings,
                priorityIntegerCfg,
                providerPropertiesRepeatedFields);
        }
        public IFileReference CreateFileReference(string refId, string path, string storedPath, UpdateSupport updateSupportType, IDictionary<string, string> metadata)
        {
            // Null metadata stays null and is not turned into an empty MapField; a non-null
            // dictionary, even an empty one, is converted.
            var metadataMapField = metadata != null ?
                _contractToProtoBufFactory.CreateMapField(metadata) : null;
            IFileReference fileReference = _protobufFactory.CreateFileReference(refId, path, storedPath, updateSupportType, metadataMapField);
            return fileReference;
        }
        public IFilePropertyDefinitionResult CreateFilePropertyDefinitionResult(IFileProperty filePropertyDefinition, bool success, Exception exception)
        {
            // The contract property is converted back into a protobuf FileProperty message,
            // because the result factory takes the message type, not the interface.
            FileProperty fileProperty = _contractToProtoBufFactory.CreateFileProperty(filePropertyDefinition);
            Google.Rpc.Status rpcError = exception?.ToStatus();

            IFilePropertyDefinitionResult filePropertyDefinitionResult = _protobufFactory.CreateFilePropertyDefinitionResult(fileProperty, success, rpcError);
            return filePropertyDefinitionResult;
        }
        public IGetFilePropertiesResult CreateGetFilePropertiesResult(IEnumerable<IFileProperty> fileProperties,
            IEnumerable<IProviderPropertyResult> resultProperties,
            ProcessedStatus processedStatus,
            Exception exception)
        {
            // fileProperties is converted as given, while resultProperties is null-guarded and
            // passed on as null when absent.
            var filePropertiesField = _contractToProtoBufFactory.CreateFilePropertiesRepeatedField(fileProperties);

            var resultPropertiesField = resultProperties != null
                ? _contractToProtoBufFactory.CreateProviderPropertyResultsRepeatedField(resultProperties)
                : null;

            Google.Rpc.Status rpcError = exception?.ToStatus();

            IGetFilePropertiesResult filePropertyDefinitionResult =
                _protobufFactory.CreateGetFilePropertiesResult(filePropertiesField, resultPropertiesField, processedStatus, rpcError);
            return filePropertyDefinitionResult;
        }
        public IGetReferencesResult CreateGetReferencesResult(IEnumerable<IFileReference> references,
            IEnumerable<IProviderPropertyResult> resultProperties,
            Exception exception,
            bool isCacheable)
        {
            // Both sequences are null-guarded here: a null input gives the factory null, not an
            // empty repeated field.
            var referencesRepeatedField = references != null
                ? _contractToProtoBufFactory.CreateFileReferenceRepeatedField(references)
                : null;

            var resultPropertiesField = resultProperties != null
                ? _contractToProtoBufFactory.CreateProviderPropertyResultsRepeatedField(resultProperties)
                : null;
            Google.Rpc.Status rpcError = exception?.ToStatus();

            IGetReferencesResult filePropertyDefinitionResult =
                _protobufFactory.CreateGetReferencesResult(referencesRepeatedField, resultPropertiesField, rpcError, isCacheable);
            return filePropertyDefinitionResult;
        }
        public IProcessesTypeCfg CreateProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly,
            ProcessesType defaultValue)
        {
            // Follows the same pattern as the other option configs: options become a RepeatedField
            // and the selected, read-only and default values are passed through.
            RepeatedField<ProcessesType> caField = _contractToProtoBufFactory.CreateRepeatedField<ProcessesType>(options);
            IProcessesTypeCfg categoriesCfg1 = _protobufFactory.CreateProcessesTypeCfg(caField, value, readOnly, defaultValue);
            return categoriesCfg1;
        }

        public IProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal, System.Diagnostics.TraceEventType? status, string statusMessage)
        {
            // status is a nullable TraceEventType and is forwarded as is, null included, together
            // with its message text.
            IProviderPropertyResult providerPropertyResult = _protobufFactory.CreateProviderPropertyResult(name, value, isGlobal, status, statusMessage);
            return providerPropertyResult;
        }
        public IUpdatedFileProperty CreateUpdatedFileProperty(IFileProperty property, FileState status, string description, Exception exception)
        {
            // Uses the same two conversions as CreateFilePropertyDefinitionResult: the contract
            // property becomes a protobuf message and the exception becomes a status.
            FileProperty protoProperty = _contractToProtoBufFactory.CreateFileProperty(property);
            Google.Rpc.Status rpcError = exception?.ToStatus();

            IUpdatedFileProperty updatedFileProperty = _protobufFactory.CreateUpdatedFileProperty(
                protoProperty,
                status,
                description,
                rpcError);
            return updatedFileProperty;
        }
        public IUpdatedFileReference CreateUpdatedFileReference(IFileReference reference, FileState status, string description, Exception exception)
        {
            // The contract reference is converted into a protobuf FileReference message before it
            // is wrapped with its state and description.
            FileReference protoReference = _contractToProtoBufFactory.CreateFileReference(reference);
            Google.Rpc.Status rpcError = exception?.ToStatus();

            IUpdatedFileReference updatedFileReference = _protobufFactory.CreateUpdatedFileReference(
                protoReference,
                status,
                description,
                rpcError);
            return updatedFileReference;
        }
        public IUpdateFilePropertiesResult CreateUpdateFilePropertiesResult(IEnumerable<IUpdatedFileProperty> updatedFileProperties,
            IEnumerable<IProviderPropertyResult> providerPropertyResults,
            ProcessedStatus processedStatus,
            Exception exception)
        {
            // Each input sequence is null-guarded separately, so one list can be absent while the
            // other is still converted.
            var updatedFilePropertiesField = updatedFileProperties != null
                ? _contractToProtoBufFactory.CreateUpdatedFilePropertiesRepeatedField(updatedFileProperties)
                : null;
            var providerPropertyResultsField = providerPropertyResults != null
                ? _contractToProtoBufFactory.CreateProviderPropertyResultsRepeatedField(providerPropertyResults)
                : null;
            Google.Rpc.Status protoException = exception?.ToStatus();
            IUpdateFilePropertiesResult result = _protobufFactory.CreateUpdateFilePropertiesResult(updatedFilePropertiesField, providerPropertyResultsField, processedStatus, protoException);
            return result;
        }
        public IUpdateReferencesResult CreateUpdateReferencesResult(IEnumerable<IUpdatedFileReference> updatedReferences,
            IEnumerable<IProviderPropertyResult> resultProperties,
            Exception exception)
        {
            // Both sequences are turned into repeated fields before the single factory call that
            // also takes the status.
            var updatedReferencesField = _contractToProtoBufFactory.CreateUpdatedFileReferenceRepeatedField(updatedReferences);
            var providerPropertyResultsField =
                _contractToProtoBufFactory.CreateProviderPropertyResultsRepeatedField(resultProperties);
            Google.Rpc.Status protoException = exception?.ToStatus();
            IUpdateReferencesResult result =
                _protobufFactory.CreateUpdateReferencesResult(updatedReferencesField, providerPropertyResultsField, protoException);
            return result;
        }
    }
}
