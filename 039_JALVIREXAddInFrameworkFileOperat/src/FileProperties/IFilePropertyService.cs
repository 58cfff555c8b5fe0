using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
	/// <summary>
	/// This interface defines the file property services provided by a file operation provider.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFilePropertyService : JALVIREX.AddIns.Contracts.IFilePropertyService
	{

		/// <summary>
		/// Indicates if the provider is being hosted in a mode that supports <see cref="UpdateFileProperties"/>.
		/// </summary>
		bool SupportsUpdate { get; }

		/// <summary>
		/// Called after the creation of an instance by the hosting process.
		/// </summary>
		/// <param name="customConfig">
		/// The <see cref="IFilePropertyServiceCustomConfiguration"/> to use.
		/// </param>
		void Initialize(IFilePropertyServiceCustomConfiguration customConfig);

		/// <summary>
		/// Retrieves the <see cref="IFilePropertyServiceCustomConfiguration"/> from the implementation.
		/// </summary>
		IFilePropertyServiceCustomConfiguration GetCustomConfiguration();

		/// <summary>
		/// Update the <see cref="IFilePropertyServiceCustomConfiguration"/> in the implementation.
		/// </summary>
		/// <param name="customConfig"></param>
		void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig);

		/// <summary>
		/// Retrieves all the supported file property values for a file.
		/// </summary>
		/// <param name="file">The file whose property values should be retrieved.</param>
		/// <param name="properties">The file provider properties.</param>
		GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties);

		/// <summary>
		/// Updates file properties.
		/// </summary>
		/// <param name="file">The file to update.</param>
		/// <param name="fileProperties">The properties (including its values) to apply to the file</param>
		/// <param name="properties">The file provider properties.</param>
		UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties);
		/// <summary>
		/// Returns an instance of <see cref="FilePropertyDefinitionResult"/>.
		/// </summary>
		/// <param name="propId">Id of the property definition.</param>
		/// <param name="propSetId">Id of the property definition id group.</param>
		/// <param name="dataType">The property's data type.</param>
		FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType);
		/// <summary>
		/// Creates a custom property definition.
		/// </summary>
		/// <param name="displayName">Name of the property.</param>
		/// <param name="dataType">The property data type.</param>
		FilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType);

		void SetProperties(ProviderProperty[] properties, IList<string> values);

		void UpdateProperties(ProviderProperty[] properties, IList<string> values);
	}

}
