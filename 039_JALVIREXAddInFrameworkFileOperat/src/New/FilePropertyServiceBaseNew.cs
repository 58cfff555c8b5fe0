/*
 * Adapts an add-in's FilePropertyServiceBase to the shared FilePropertyService, so the host can
 * keep calling it with add-in-side types. A call enters FilePropertyServiceBaseNew, has its
 * arguments converted to contract types and is handed to FilePropertyService; the contract result
 * is converted back before returning. The service is given FilePropertyProviderWrapper as its
 * provider. The wrapper turns contract arguments back into add-in-side types and invokes the
 * wrapped base, which is reachable only through that wrapper.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.Providers.Log;
using JALVIREX.SDK.Common;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.New
{
    /// <summary>
    /// Implements the internal service interface purely by delegation. Its only state is the
    /// FilePropertyService built in the constructor.
    /// </summary>
    internal sealed class FilePropertyServiceBaseNew : IFilePropertyServiceBaseInternal
    {
        // --- Fields --- // 

        private readonly FilePropertyService _filePropertyService;

        // --- Constructors & Destructors --- // 

        public FilePropertyServiceBaseNew(FilePropertyServiceBase filePropertyServiceBase)
        {
            // The wrapper throws ArgumentNullException for a null filePropertyServiceBase, so a
            // null argument fails here before FilePropertyService is created.
            FilePropertyProviderWrapper filePropertyProviderWrapper = new FilePropertyProviderWrapper(filePropertyServiceBase);
            // Only the FileServiceCommon and the wrapper are created here. The other dependencies
            // are read from ServiceCollection when the instance is built.
            _filePropertyService = new FilePropertyService(new FileServiceCommon(),
                                                           filePropertyProviderWrapper,
                                                           ServiceCollection.AppSettings,
                                                           ServiceCollection.PathUtilities,
                                                           ServiceCollection.FilePropertyUtility,
                                                           ServiceCollection.BlockFilterCfgMgrInitialization,
                                                           ServiceCollection.BlockFilterCfgMgr,
                                                           ServiceCollection.FileOperationProviderTypesFactory,
                                                           ServiceCollection.ProviderTypesFactory,
                                                           ServiceCollection.SdkTypesFactory,
                                                           ServiceCollection.ImageUtils,
                                                           ServiceCollection.LocalizedResources,
                                                           ServiceCollection.Logging);
        }

        // --- Properties --- //

        public IFilePropertyCfgMgr FilePropertyConfiguration => _filePropertyService.FilePropertyConfiguration;
        public IFileThumbnailSourceCfg FileThumbnailSourceCfg => _filePropertyService.FileThumbnailSourceCfg;
        public IWindowsShellThumbnailSourceCfg WindowsShellThumbnailSourceCfg => _filePropertyService.WindowsShellThumbnailSourceCfg;
        /// <summary>
        /// Reports false whatever the wrapped base says, while the wrapper still hands the base's
        /// own value to FilePropertyService.
        /// </summary>
        public bool SupportsBlockProperty => false;
        public bool SupportsUpdate => _filePropertyService.SupportsUpdate;

        // --- Methods --- //

        public void Initialize(FileProperties.IFilePropertyServiceCustomConfiguration customConfig) => _filePropertyService.Initialize(customConfig);

        /// <summary>
        /// The null-conditional call returns null when the service has no custom configuration,
        /// instead of converting a null value. Initialize and UpdateCustomConfiguration pass the
        /// add-in-side configuration to the service without conversion.
        /// </summary>
        public FileProperties.IFilePropertyServiceCustomConfiguration GetCustomConfiguration() => _filePropertyService.GetCustomConfiguration()?.ConvertFilePropertyServiceCustomConfigurationToMaf();

        public void UpdateCustomConfiguration(FileProperties.IFilePropertyServiceCustomConfiguration customConfig) => _filePropertyService.UpdateCustomConfiguration(customConfig);

        public GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties)
        {
            // The properties dictionary goes to the service unchanged, and the contract result is
            // converted to the add-in-side GetFilePropertiesResult before returning.
            var result = _filePropertyService.GetFileProperties(file, properties);
            return result.ConvertGetFilePropertiesResultToMaf();
        }

        public UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties)
        {
            // Both directions are converted: the FilePropertyIn array becomes contract values for
            // the service, and the contract result comes back as UpdateFilePropertiesResult.
            var result = _filePropertyService.UpdateFileProperties(file, fileProperties.ConvertFilePropertyInCollectionToContract(), properties);
            return result.ConvertUpdateFilePropertiesResultToMaf();
        }

        public FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, FileProperties.DataTypeEnum dataType)
        {
            // Only the data type needs converting on the way in; the two ids pass through as
            // strings.
            var result = _filePropertyService.GetFilePropertyDefinition(propId, propSetId, dataType.ConvertDataTypeEnumToContract());
            return result.ConvertFilePropertyDefinitionResultToMaf();
        }

        public FilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, FileProperties.DataTypeEnum dataType)
        {
            var result = _filePropertyService.CreateCustomPropertyDefinition(displayName, dataType.ConvertDataTypeEnumToContract());
            return result.ConvertFilePropertyDefinitionResultToMaf();
        }

        public UpdateFilePropertiesResult CreateCustomFileProperties(SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            // Unlike UpdateFileProperties, this takes full FileProperty values and an add-in-side
            // property manager, which is passed through without conversion.
            var result = _filePropertyService.CreateCustomFileProperties(file, fileProperties.ConvertFilePropertyCollectionToContract(), propertyManagerInstance);
            return result.ConvertUpdateFilePropertiesResultToMaf();
        }

        /// <summary>
        /// The file name, the property manager, the resultProps list and the returned bytes all
        /// pass straight through with no conversion.
        /// </summary>
        public byte[] GetThumbnailPropertyValue(string fileName, ProviderPropertyManagerInstance propertyManagerInstance, List<IProviderPropertyResult> resultProps) => _filePropertyService.GetThumbnailPropertyValue(fileName, propertyManagerInstance, resultProps);
        /// <summary>
        /// Only the ProviderProperty array is converted; values goes to the service as the same
        /// list.
        /// </summary>
        public void SetProperties(ProviderProperty[] properties, IList<string> values) => _filePropertyService.SetProperties(properties.ConvertProviderPropertyCollectionToContract(), values);
        public void UpdateProperties(ProviderProperty[] properties, IList<string> values) => _filePropertyService.UpdateProperties(properties.ConvertProviderPropertyCollectionToContract(), values);
    }

    /// <summary>
    /// Wraps a <see cref="FilePropertyServiceBase"/> to expose a JALVIREX.Providers.Contracts.IFilePropertyProvider.
    /// </summary>
    internal sealed class FilePropertyProviderWrapper : IFilePropertyProvider
    {
        // --- Fields --- //

        private readonly FilePropertyServiceBase _filePropertyServiceBase;

        // Constructors & Destructors //

        public FilePropertyProviderWrapper(FilePropertyServiceBase filePropertyServiceBase)
        {
            // This is the only null check on the path through FilePropertyServiceBaseNew's
            // constructor.
            _filePropertyServiceBase = filePropertyServiceBase ?? throw new System.ArgumentNullException(nameof(filePropertyServiceBase));
        }

        // Properties //

        public bool SupportsFilePropertiesUpdates => _filePropertyServiceBase.SupportsFilePropertiesUpdates;
        public string ProviderId => _filePropertyServiceBase.ProviderId;
        /// <summary>
        /// Forwards the base's value, so FilePropertyService sees the base's block-property setting
        /// even though FilePropertyServiceBaseNew reports false.
        /// </summary>
        public bool SupportsBlockProperty => _filePropertyServiceBase.SupportsBlockProperty;

        // Methods //

        /// <summary>
        /// Gets the resource manager for the custom display names.
        /// </summary>
        /// <returns>The resource mnager.</returns>
        public System.Resources.ResourceManager GetCustomDisplayNameManager()
        {
            // Returns whatever resource manager the base supplies, unchanged.
            return _filePropertyServiceBase.GetCustomDisplayNameManager();
        }

        /// <summary>
        /// Gets the properties of the specified <paramref name="file"/>.
        /// </summary>
        /// <param name="file">The file to get the properties for.</param>
        /// <param name="propertyManager">The provider property manager.</param>
        /// <param name="filePropertyConfiguration">The file property configuration.</param>
        /// <returns>The properties.</returns>
        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            // Converts the contract file and property manager back to add-in-side types so the
            // base's own GetFileProperties can run; its result is returned as is.
            SourceFile maFile = file.ConvertSourceFileToMaf();
            ProviderPropertyManagerInstance maPropertyManager = propertyManager.ConvertProviderPropertyManagerToMaf();
            return _filePropertyServiceBase.GetFileProperties(maFile, maPropertyManager);
        }

        /// <summary>
        /// Gets the thumbnail property value from the specified <paramref name="fileName"/>.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <returns>The thumbnail value.</returns>
        public byte[] GetThumbnailPropertyValueFromFile(string fileName)
        {
            return _filePropertyServiceBase.GetThumbnailPropertyValueFromFile(fileName);
        }

        /// <summary>
        /// Updates the properties of the specified <paramref name="file"/>.
        /// </summary>
        /// <param name="file">The file to update properties for.</param>
        /// <param name="fileProperties">The properties to update.</param>
        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            SourceFile maFile = file.ConvertSourceFileToMaf();
            // Each contract IFileProperty becomes a FileProperty struct in a new array. Changes
            // the base makes to Value or Exception on an element therefore stay in that array and
            // do not reach the caller's objects.
            FileProperty[] maProperties = fileProperties.ConvertFilePropertyCollectionToMaf();
            ProviderPropertyManagerInstance maPropertyManager = propertyManager.ConvertProviderPropertyManagerToMaf();
            return _filePropertyServiceBase.UpdateFileProperties(maFile, maProperties, maPropertyManager);
        }
    }
}
