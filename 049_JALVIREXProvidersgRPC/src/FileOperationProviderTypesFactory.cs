/*
 * Implements the provider-side types factory by forwarding each create call, argument for
 * argument, to the injected add-in factory and returning its result unchanged. It holds no state
 * beyond that one reference and does no validation or conversion of its own. How null, empty or
 * out-of-range arguments are handled is therefore up to the add-in factory. Only the parameterless
 * CreateGetReferencesResult adds anything, by supplying fixed defaults.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.Providers.gRPC
{
    public sealed class FileOperationProviderTypesFactory : IFileOperationProviderTypesFactory
    {
        public FileOperationProviderTypesFactory(IAddInFactory addInFactory)
        {
            // The reference is stored without a null check, so a null factory only shows up when a
            // create method first dereferences it.
            _addInFactory = addInFactory;
        }

        /// <summary>
        /// blockFilterNames may be null and is passed on as null.
        /// </summary>
        public IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, IEnumerable<string>? blockFilterNames) => _addInFactory.CreateBlockPropertyCfg(supportsBlockProperty, blockFilterNames);

        /// <summary>
        /// Options, current value, read-only flag and default are forwarded as given; this method
        /// does not check that value or defaultValue is among the options.
        /// </summary>
        public IBoolCfg CreateBoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue) => _addInFactory.CreateBoolCfg(options, value, readOnly, defaultValue);

        public IEnabledStatusCfg CreateEnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus defaultValue) => _addInFactory.CreateEnabledStatusCfg(options, value, readOnly, defaultValue);

        /// <summary>
        /// The fifteen arguments keep the same order. Here value is declared as non-nullable
        /// object, whereas CreateFilePropertyIn below accepts object? and so allows null.
        /// </summary>
        public IFileProperty CreateFileProperty(string propId, string propSetId, DataTypeEnum propertyDataType, object value, string name, string? displayName, ReadWriteEnum readWrite, bool canRemove, bool canCreateNew, ClassificationEnum classification, string? globalKey, object? tag, string providerId, bool isDefined, Exception? exception) => _addInFactory.CreateFileProperty(propId, propSetId, propertyDataType, value, name, displayName, readWrite, canRemove, canCreateNew, classification, globalKey, tag, providerId, isDefined, exception);

        /// <summary>
        /// Both filePropertyDefinition and exception may be null, and success is passed on its own
        /// rather than derived from either.
        /// </summary>
        public IFilePropertyDefinitionResult CreateFilePropertyDefinitionResult(IFileProperty? filePropertyDefinition, bool success, Exception? exception) => _addInFactory.CreateFilePropertyDefinitionResult(filePropertyDefinition, success, exception);

        public IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object? value) => _addInFactory.CreateFilePropertyIn(propId, propSetId, propertyDataType, value);

        /// <summary>
        /// This overload forwards only the config file location. The overload below also passes a
        /// block property configuration, for example one built by CreateBlockPropertyCfg.
        /// </summary>
        public IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string? configFileLocation) => _addInFactory.CreateFilePropertyServiceCustomConfiguration(configFileLocation);

        public IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string? configFileLocation, IBlockPropertyCfg blockPropertyCfg) => _addInFactory.CreateFilePropertyServiceCustomConfiguration(configFileLocation, blockPropertyCfg);

        /// <summary>
        /// storedPath and metadata may be null and are forwarded as null.
        /// </summary>
        public IFileReference CreateFileReference(string refId, string path, string? storedPath, UpdateSupport updateSupportType, IDictionary<string, string>? metadata) => _addInFactory.CreateFileReference(refId, path, storedPath, updateSupportType, metadata);

        /// <summary>
        /// providerId is optional and is forwarded as given.
        /// </summary>
        public IFileReferenceIn CreateFileReferenceIn(string refId, string path, Guid? providerId) => _addInFactory.CreateFileReferenceIn(refId, path, providerId);

        public IGetFilePropertiesResult CreateGetFilePropertiesResult(IEnumerable<IFileProperty> fileProperties, IEnumerable<IProviderPropertyResult>? resultProperties, ProcessedStatus processedStatus, Exception? exception) => _addInFactory.CreateGetFilePropertiesResult(fileProperties, resultProperties, processedStatus, exception);

        /// <summary>
        /// This overload lets callers set every field, including isCacheable.
        /// </summary>
        public IGetReferencesResult CreateGetReferencesResult(IEnumerable<IFileReference>? references, IEnumerable<IProviderPropertyResult>? resultProperties, Exception? exception, bool isCacheable) => _addInFactory.CreateGetReferencesResult(references, resultProperties, exception, isCacheable);

        /// <summary>
        /// Acts as a shortcut for calling the overload above with (null, null, null, false): no
        /// references, no result properties, no exception, not cacheable.
        /// </summary>
        public IGetReferencesResult CreateGetReferencesResult() => _addInFactory.CreateGetReferencesResult(null, null, null, false);

        /// <summary>
        /// No range check is done here; for example, value 50 with maximum 10 reaches the add-in
        /// factory unchanged.
        /// </summary>
        public IIntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue) => _addInFactory.CreateIntegerCfg(minimum, maximum, value, readOnly, defaultValue);

        public IProcessesTypeCfg CreateProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType defaultValue) => _addInFactory.CreateProcessesTypeCfg(options, value, readOnly, defaultValue);

        /// <summary>
        /// The ten arguments keep their order; description, defaultValue and resultPropertyName are
        /// the nullable ones.
        /// </summary>
        public IProviderProperty CreateProviderProperty(string name, Guid id, PropertyDataType dataType, string? description, bool isPublic, bool readOnly, string? defaultValue, string? resultPropertyName, PropertyDataType resultDataType, bool resultIsGlobal) => _addInFactory.CreateProviderProperty(name, id, dataType, description, isPublic, readOnly, defaultValue, resultPropertyName, resultDataType, resultIsGlobal);

        /// <summary>
        /// status is a System.Diagnostics.TraceEventType and may be null, as may statusMessage.
        /// </summary>
        public IProviderPropertyResult CreateProviderPropertyResult(string name, string value, bool isGlobal, System.Diagnostics.TraceEventType? status, string? statusMessage) => _addInFactory.CreateProviderPropertyResult(name, value, isGlobal, status, statusMessage);

        public ISourceFile CreateSourceFile(string name) => _addInFactory.CreateSourceFile(name);

        /// <summary>
        /// Unlike the other option configurations, this one takes no current value, only the
        /// options, the read-only flag and a default set of strings.
        /// </summary>
        public IStringsCfg CreateStringsCfg(IEnumerable<string> options, bool readOnly, IEnumerable<string> defaultValue) => _addInFactory.CreateStringsCfg(options, readOnly, defaultValue);

        /// <summary>
        /// Takes the property, a FileState, an optional description and an optional exception, all
        /// forwarded unchanged; the reference variant below follows the same shape.
        /// </summary>
        public IUpdatedFileProperty CreateUpdatedFileProperty(IFileProperty property, FileState status, string? description, Exception? exception) => _addInFactory.CreateUpdatedFileProperty(property, status, description, exception);

        public IUpdatedFileReference CreateUpdatedFileReference(IFileReference reference, FileState status, string? description, Exception? exception) => _addInFactory.CreateUpdatedFileReference(reference, status, description, exception);

        /// <summary>
        /// providerPropertyResults and exception may be null; updatedFileProperties may not.
        /// </summary>
        public IUpdateFilePropertiesResult CreateUpdateFilePropertiesResult(IEnumerable<IUpdatedFileProperty> updatedFileProperties, IEnumerable<IProviderPropertyResult>? providerPropertyResults, ProcessedStatus processedStatus, Exception? exception) => _addInFactory.CreateUpdateFilePropertiesResult(updatedFileProperties, providerPropertyResults, processedStatus, exception);

        public IUpdateReferencesResult CreateUpdateReferencesResult(IEnumerable<IUpdatedFileReference> updatedReferences, IEnumerable<IProviderPropertyResult>? resultProperties, Exception? exception) => _addInFactory.CreateUpdateReferencesResult(updatedReferences, resultProperties, exception);

        private IAddInFactory _addInFactory;
    }
}
