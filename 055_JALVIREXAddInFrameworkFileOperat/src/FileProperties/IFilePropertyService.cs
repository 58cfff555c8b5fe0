using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties{
    /// <summary>
    /// Interface for file property provider that provides set or get of file properties using the provider specific file service Instance
    /// </summary>
	public interface IFilePropertyService : IFileService, IContract {

        /// <summary>
        /// Initializes the specified custom configuration from persistence
        /// </summary>
        /// <param name="customConfig">The custom configuration file defined in ProviderCustomConfigurationFilePath</param>
        void Initialize(IFilePropertyServiceCustomConfiguration customConfig);

        /// <summary>
        /// Gets the custom configuration.
        /// </summary>
        /// <returns><see cref="IFilePropertyServiceCustomConfiguration"/></returns>
        IFilePropertyServiceCustomConfiguration GetCustomConfiguration();

        /// <summary>
        /// Updates the custom configuration and triggers the configuration persistence.
        /// </summary>
        /// <param name="customConfig">The custom configuration.</param>
        void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig);

        /// <summary>
        /// Used to get metadata property information from a file. 
        /// </summary>
        /// <param name="file">The source physical file.</param>
        /// <param name="properties">Collection of key/value pair specifying the <see cref="IFileService"/> specific properties. Could be null.</param>
        /// <returns>How to call: <see cref="GetFilePropertiesResult.ProcessedStatus" /></returns>
        GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties);

        /// <summary>
        /// Indicates whether the provider's Property Service supports to update properties in a file
        /// </summary>
        bool SupportsUpdate { get; }

        /// <summary>
        /// Updates the file properties in the actual file
        /// </summary>
        /// <param name="file">The source physical file</param>
        /// <param name="fileProperties">The collection of properties to update</param>
        /// <param name="properties">Collection of key/value pair specifying the <see cref="IFileService"/> specific properties. Could be null.</param>
        /// <returns>Collection of <see cref="UpdateFilePropertiesResult"/></returns>
        UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties);

        /// <summary>
        /// Get the file property definition.
        /// </summary>
        /// <returns>A <see cref="FilePropertyDefinitionResult"/></returns>
        FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType);

        
        /// <summary>
        /// Creates a new custom property definition.
        /// </summary>
        FilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType);


    }
}
