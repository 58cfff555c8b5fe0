using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.SDK.Common;
using JALVIREXAddIns = JALVIREX.AddIns.Contracts;
using IFilePropertyService = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.IFilePropertyService;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils
{
    /// <summary>
    /// Base of the filepropertyservice.
    /// Wraps and convert MAF-fp to internal fp objects.
    /// </summary>
    public abstract class FilePropertyServiceBase : IFilePropertyService, JALVIREX.AddIns.Contracts.IFilePropertyService
    {
        /// <summary>
        /// Every member of the MAF-side service that the subclass does not implement itself is
        /// forwarded to this helper, so all shared behaviour lives there and this class only adds
        /// conversion.
        /// </summary>
        private readonly IFilePropertyServiceBaseInternal _filePropertyServiceBaseInternal;



        /// <summary>
        /// Identifies the provider; also exposed unchanged to the host through
        /// FilePropertyProviderWrapper.
        /// </summary>
        public abstract string ProviderId { get; }

        /// <summary>
        /// Read by FilePropertyProviderWrapper and passed to the host as the provider's update
        /// capability, separate from SupportsUpdate below.
        /// </summary>
        public abstract bool SupportsFilePropertiesUpdates { get; }

        /// <summary>
        /// Returns supported properties or/and properties supported by specified file.
        /// </summary>
        /// <param name="file">Location of the file.</param>
        /// <param name="propertyManagerInstance">The provider property manager.</param>
        /// <returns>GetFilePropertiesResult.</returns>
        public abstract GetFilePropertiesResult GetFileProperties(
            SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance);

        /// <summary>
        /// Updates file system properties.
        /// </summary>
        /// <param name="file">Location of the file.</param>
        /// <param name="fileProperties">File properties.</param>
        /// <param name="propertyManagerInstance">The provider property manager.</param>
        /// <returns>Updated file properties.</returns>
        public abstract UpdateFilePropertiesResult UpdateFileProperties(
            SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance);

        /// <summary>
        /// The helper is created in the base constructor and receives this instance before the
        /// derived constructor has run, so it must not rely on derived-class state during creation.
        /// </summary>
        protected FilePropertyServiceBase()
        {
            // The field is readonly and set only here, so every forwarded member assumes it is
            // non-null for the object's lifetime.
            _filePropertyServiceBaseInternal = ServiceCollection.CreateFilePropertyServiceBaseInternal(this);
        }

        #region FilePropertyServiceWrapper members

        /// <summary>
        /// Gets the file property configuration.
        /// </summary>
        /// <value>The file property configuration.</value>
        public JALVIREX.Providers.Contracts.IFilePropertyCfgMgr FilePropertyConfiguration =>
            _filePropertyServiceBaseInternal.FilePropertyConfiguration;

        /// <summary>
        /// Gets the file thumbnail source configuration.
        /// </summary>
        /// <value>The file thumbnail source configuration.</value>
        public JALVIREX.Providers.Contracts.IFileThumbnailSourceCfg FileThumbnailSourceCfg =>
            _filePropertyServiceBaseInternal.FileThumbnailSourceCfg;

        /// <summary>
        /// Gets the windowsshell thumbnail source configuration.
        /// </summary>
        /// <value>The windowsshell thumbnail source configuration.</value>
        public JALVIREX.Providers.Contracts.IWindowsShellThumbnailSourceCfg WindowsShellThumbnailSourceCfg =>
            _filePropertyServiceBaseInternal.WindowsShellThumbnailSourceCfg;

        /// <summary>
        /// Gets the support block property.
        /// </summary>
        /// <value>The support block property.</value>
        public virtual bool SupportsBlockProperty => _filePropertyServiceBaseInternal.SupportsBlockProperty;

        /// <summary>
        /// Gets the support update.
        /// </summary>
        /// <value>The support update.</value>
        public bool SupportsUpdate => _filePropertyServiceBaseInternal.SupportsUpdate;

        /// <summary>
        /// Initializes the specified custom configuration.
        /// </summary>
        /// <param name="customConfig">The custom configuration.</param>
        public virtual void Initialize(IFilePropertyServiceCustomConfiguration customConfig) => 
            _filePropertyServiceBaseInternal.Initialize(customConfig);

        /// <summary>
        /// Gets the custom configuration.
        /// </summary>
        /// <returns>FilePropertyCustomConfiguration.</returns>
        public virtual IFilePropertyServiceCustomConfiguration GetCustomConfiguration() => 
            _filePropertyServiceBaseInternal.GetCustomConfiguration();

        /// <summary>
        /// Updates the custom configuration.
        /// </summary>
        /// <param name="customConfig">The custom configuration.</param>
        public virtual void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig) =>
            _filePropertyServiceBaseInternal.UpdateCustomConfiguration(customConfig);

        /// <summary>
        /// Gets the file properties.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>FilePropertiesResult.</returns>
        public GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties) => 
            _filePropertyServiceBaseInternal.GetFileProperties(file, properties);

        /// <summary>
        /// Updates the file properties.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="fileProperties">The file properties.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>FilePropertiesResult.</returns>
        public UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties) => 
            _filePropertyServiceBaseInternal.UpdateFileProperties(file, fileProperties, properties);

        /// <summary>
        /// Gets the file property definition.
        /// </summary>
        /// <param name="propId">The id of the property..</param>
        /// <param name="propSetId">The property set id.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>FilePropertyDefinitionResult.</returns>
        public FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType) => 
            _filePropertyServiceBaseInternal.GetFilePropertyDefinition(propId, propSetId, dataType);

        /// <summary>
        /// Creates the custom property definition. Doesn't override the provider custom properties linked by provider manifest.
        /// </summary>
        /// <param name="displayName">Display name of the new custom property.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>FilePropertyDefinitionResult.</returns>
        public FilePropertyDefinitionResult CreateCustomPropertyDefinition(
            string displayName, DataTypeEnum dataType) => 
            _filePropertyServiceBaseInternal.CreateCustomPropertyDefinition(displayName, dataType);

        /// <summary>
        /// Create new custom file properties. If properties already exist, they will be updated.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="fileProperties">The file properties.</param>
        /// <param name="propertyManagerInstance">The provider property manager.</param>
        /// <returns>UpdateFilePropertiesResult.</returns>
        public virtual UpdateFilePropertiesResult CreateCustomFileProperties(
            SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance) => _filePropertyServiceBaseInternal.CreateCustomFileProperties(
            file, fileProperties, propertyManagerInstance);

        /// <summary>
        /// GetCustomDisplayNameManager Method.
        /// </summary>
        /// <returns></returns>
        protected internal virtual ResourceManager GetCustomDisplayNameManager() => null;

        /// <summary>
        /// Gets the thumbnail property value.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="propertyManagerInstance">The property manager instance.</param>
        /// <param name="resultProps">List with result properties.</param>
        /// <returns>Thumbnail Bytes.</returns>
        protected byte[] GetThumbnailPropertyValue(
            string fileName, ProviderPropertyManagerInstance propertyManagerInstance, List<JALVIREXAddIns.IProviderPropertyResult> resultProps) =>
            _filePropertyServiceBaseInternal.GetThumbnailPropertyValue(fileName, propertyManagerInstance, resultProps);

        /// <summary>
        /// Gets the thumbnail property value from a file directly.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Thumbnail Bytes.</returns>
        protected internal virtual byte[] GetThumbnailPropertyValueFromFile(string fileName) => null;



        #endregion FilePropertyServiceWrapper members

        /// <summary>
        /// The explicit contract implementations below convert the host's contract types into the
        /// add-in-side types and then call the public virtual members, so overrides in a subclass
        /// also take effect for calls made through the contract interface.
        /// </summary>
        void JALVIREX.AddIns.Contracts.IFilePropertyService.Initialize(
            JALVIREXAddIns.IFilePropertyServiceCustomConfiguration customConfig) => Initialize(customConfig?.ConvertFilePropertyServiceCustomConfigurationToMaf());

        /// <summary>
        /// No conversion back is done here; the add-in-side configuration object is returned as the
        /// contract type unchanged.
        /// </summary>
        JALVIREXAddIns.IFilePropertyServiceCustomConfiguration JALVIREX.AddIns.Contracts.IFilePropertyService.GetCustomConfiguration() =>
            GetCustomConfiguration();

        /// <summary>
        /// A null configuration stays null thanks to the null-conditional, instead of failing
        /// inside the converter.
        /// </summary>
        void JALVIREX.AddIns.Contracts.IFilePropertyService.UpdateCustomConfiguration(
            JALVIREXAddIns.IFilePropertyServiceCustomConfiguration customConfig) =>
            UpdateCustomConfiguration(customConfig?.ConvertFilePropertyServiceCustomConfigurationToMaf());

        /// <summary>
        /// Unlike the configuration calls, file is not null-checked, so a null file reaches the
        /// converter directly.
        /// </summary>
        JALVIREXAddIns.IGetFilePropertiesResult JALVIREX.AddIns.Contracts.IFilePropertyService.GetFileProperties(
            JALVIREXAddIns.ISourceFile file, IDictionary<string, string> properties) =>
            GetFileProperties(file.ConvertSourceFileToMaf(), properties);

        /// <summary>
        /// Both file and fileProperties are converted without a null check before the add-in-side
        /// overload runs.
        /// </summary>
        JALVIREXAddIns.IUpdateFilePropertiesResult JALVIREX.AddIns.Contracts.IFilePropertyService.UpdateFileProperties(
            JALVIREXAddIns.ISourceFile file, IEnumerable<JALVIREXAddIns.IFilePropertyIn> fileProperties, IDictionary<string, string> properties) =>
            UpdateFileProperties(
                file.ConvertSourceFileToMaf(), fileProperties.ConvertFilePropertyInCollectionToMaf(), properties);

        /// <summary>
        /// The contract enum is mapped onto the add-in-side enum so the same ids and set id go to
        /// the helper.
        /// </summary>
        JALVIREXAddIns.IFilePropertyDefinitionResult JALVIREX.AddIns.Contracts.IFilePropertyService.GetFilePropertyDefinition(
            string propId, string propSetId, JALVIREXAddIns.DataTypeEnum dataType) =>
            GetFilePropertyDefinition(propId, propSetId, dataType.ConvertDataTypeEnumToMaf());

        /// <summary>
        /// Only the data type needs mapping; the display name is passed through unchanged.
        /// </summary>
        JALVIREXAddIns.IFilePropertyDefinitionResult JALVIREX.AddIns.Contracts.IFilePropertyService.CreateCustomPropertyDefinition(
            string displayName, JALVIREXAddIns.DataTypeEnum dataType) =>
            CreateCustomPropertyDefinition(displayName, dataType.ConvertDataTypeEnumToMaf());

        /// <summary>
        /// values is materialised with ToList so the add-in side gets an indexable list; values
        /// match properties by position, so both sequences must keep the same order and length.
        /// </summary>
        void JALVIREX.AddIns.Contracts.IFilePropertyService.SetProperties(
            IEnumerable<JALVIREXAddIns.IProviderProperty> properties, IEnumerable<string> values) =>
            SetProperties(properties.ConvertProviderPropertiesToMaf(), values.ToList());

        /// <summary>
        /// Same positional pairing of properties and values as in SetProperties; a null values
        /// sequence throws in ToList.
        /// </summary>
        void JALVIREX.AddIns.Contracts.IFilePropertyService.UpdateProperties(
            IEnumerable<JALVIREXAddIns.IProviderProperty> properties, IEnumerable<string> values) =>
            UpdateProperties(properties.ConvertProviderPropertiesToMaf(), values.ToList());

        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="properties">The collecton of properties to set.</param>
        /// <param name="values">The collection of values corresponding to the item index.</param>
        public virtual void SetProperties(ProviderProperty[] properties, IList<string> values) => 
            _filePropertyServiceBaseInternal.SetProperties(properties, values);

        /// <summary>
        /// Updates the properties.
        /// </summary>
        /// <param name="properties">The collecton of properties to update.</param>
        /// <param name="values">The collection of values corresponding to the item index.</param>
        public virtual void UpdateProperties(ProviderProperty[] properties, IList<string> values) => 
            _filePropertyServiceBaseInternal.UpdateProperties(properties, values);
    }
}
