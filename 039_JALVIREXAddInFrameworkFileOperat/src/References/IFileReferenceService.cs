using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References {
	/// <summary>
	/// This interface defines the file reference services provided by a file operation provider.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFileReferenceService : JALVIREX.AddIns.Contracts.IFileReferenceService
	{
		/// <summary>
		/// Indicates if the provider is being hosted in a mode that supports <see cref="UpdateReferences"/>.
		/// </summary>
		bool SupportsUpdate { get; }

		/// <summary>
		/// Retrieves all the references of the input files.
		/// </summary>
		/// <param name="file">The file whose references should be retrieved.</param>
		/// <param name="properties">The file provider properties.</param>
		GetReferencesResult GetReferences(SourceFile file, IDictionary<string, string> properties);

		/// <summary>
		/// Updates resource references.
		/// </summary>
		/// <param name="file">The file to update.</param>
		/// <param name="references">The references to apply to the file</param>
		/// <param name="properties">The file provider properties.</param>
		UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, IDictionary<string, string> properties);

		void SetProperties(ProviderProperty[] properties, IList<string> values);

		void UpdateProperties(ProviderProperty[] properties, IList<string> values);
	}

}
