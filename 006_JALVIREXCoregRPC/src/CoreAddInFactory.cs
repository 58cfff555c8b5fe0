/*
 * Adapts an IAddInFactory to the ICoreAddInFactory interface by forwarding each Create call with
 * the same arguments in the same order. It adds no validation, defaults or conversion, and each
 * returned object comes straight from the injected factory.
 */
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.gRPC
{
    internal sealed class CoreAddInFactory : JALVIREX.Core.Contracts.ICoreAddInFactory
    {
        private readonly IAddInFactory _addInFactory;

        /// <summary>
        /// There is no null check, so a null factory surfaces only when a Create method is first
        /// called, as a NullReferenceException.
        /// </summary>
        public CoreAddInFactory(IAddInFactory addInFactory)
        {
            _addInFactory = addInFactory;
        }

        public IBlockPropertyCfg CreateBlockPropertyCfg(bool supportsBlockProperty, System.Collections.Generic.IEnumerable<string> blockFilterNames)
        {
            return _addInFactory.CreateBlockPropertyCfg(supportsBlockProperty, blockFilterNames);
        }

        /// <summary>
        /// The arguments are forwarded by position, and readOnly and defaultValue are both bool, so
        /// swapping them would still compile while changing the meaning.
        /// </summary>
        public IBoolCfg CreateBoolCfg(System.Collections.Generic.IEnumerable<bool> options, bool value, bool readOnly, bool defaultValue)
        {
            return _addInFactory.CreateBoolCfg(options, value, readOnly, defaultValue);
        }

        public IEnabledStatusCfg CreateEnabledStatusCfg(System.Collections.Generic.IEnumerable<AddIns.Contracts.EnabledStatus> options, AddIns.Contracts.EnabledStatus value, bool isReadOnly, AddIns.Contracts.EnabledStatus defaultValue)
        {
            // Both value and defaultValue are EnabledStatus and pass through unchanged, and no
            // check here confirms that either appears in options.
            return _addInFactory.CreateEnabledStatusCfg(options, value, isReadOnly, defaultValue);
        }

        public IFilePropertyIn CreateFilePropertyIn(string propId, string propSetId, DataTypeEnum propertyDataType, object value)
        {
            // value is an untyped object, and nothing here checks it against propertyDataType.
            return _addInFactory.CreateFilePropertyIn(propId, propSetId, propertyDataType, value);
        }

        public IFilePropertyServiceCustomConfiguration CreateFilePropertyServiceCustomConfiguration(string providerCustomCfgFilePath, IBlockPropertyCfg blockPropertyCfg)
        {
            return _addInFactory.CreateFilePropertyServiceCustomConfiguration(providerCustomCfgFilePath, blockPropertyCfg);
        }

        /// <summary>
        /// providerId may be null, and that null is passed on as is.
        /// </summary>
        public IFileReferenceIn CreateFileReferenceIn(string refId, string path, System.Guid? providerId)
        {
            return _addInFactory.CreateFileReferenceIn(refId, path, providerId);
        }

        /// <summary>
        /// No range check happens here: with minimum 10, maximum 20 and value 5, all three reach
        /// the inner factory unchanged. The four int parameters are positional, so their order must
        /// match the target exactly.
        /// </summary>
        public IIntegerCfg CreateIntegerCfg(int minimum, int maximum, int value, bool readOnly, int defaultValue)
        {
            return _addInFactory.CreateIntegerCfg(minimum, maximum, value, readOnly, defaultValue);
        }

        /// <summary>
        /// Ten positional arguments include several string and bool neighbours (description and
        /// defaultValue, isPublic and readOnly), so the order must stay in step with the inner
        /// factory's signature.
        /// </summary>
        public IProviderProperty CreateProviderProperty(string name, System.Guid id, AddIns.Contracts.PropertyDataType dataType, string description, bool isPublic, bool readOnly, string defaultValue, string resultPropertyName, AddIns.Contracts.PropertyDataType resultDataType, bool resultIsGlobal)
        {
            return _addInFactory.CreateProviderProperty(name, id, dataType, description, isPublic, readOnly, defaultValue, resultPropertyName, resultDataType, resultIsGlobal);
        }

        public ISourceFile CreateSourceFile(string name)
        {
            return _addInFactory.CreateSourceFile(name);
        }

        public IStringsCfg CreateStringsCfg(System.Collections.Generic.IEnumerable<string> value, bool readOnly, System.Collections.Generic.IEnumerable<string> defaultValue)
        {
            return _addInFactory.CreateStringsCfg(value, readOnly, defaultValue);
        }

        /// <summary>
        /// Three IStringsCfg parameters sit side by side (filteredExtensions,
        /// supportedExtentionsCfg and unsupportedExtensionsCfg), so reordering them would compile
        /// and silently mix up the lists.
        /// </summary>
        public IFileReferenceServiceConfiguration CreateFileReferenceServiceConfiguration(IStringsCfg filteredExtensions, IEnabledStatusCfg enabledStatusCfg, IBoolCfg cacheEnabledCfg, IBoolCfg threadSafeCfg, IStringsCfg supportedExtentionsCfg, IStringsCfg unsupportedExtensionsCfg, IIntegerCfg priorityCfg, System.Collections.Generic.IEnumerable<IProviderProperty> providerProperties)
        {
            return _addInFactory.CreateFileReferenceServiceConfiguration(filteredExtensions, enabledStatusCfg, cacheEnabledCfg, threadSafeCfg, supportedExtentionsCfg, unsupportedExtensionsCfg, priorityCfg, providerProperties);
        }
    }

}
