using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Collections.Generic;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References {
    /// <summary>
    /// Interface for file reference provider that provides conversion of file references using the provider specific file service Instance
    /// </summary>
    public interface IFileReferenceService : IFileService, IContract {
        /// <summary>
        /// Gets the references from the file. Call <see cref="IFileOperationProviderConfiguration.Properties"/>
        /// to get hints of the provided references. It should determine at least the "sourcePath". That
        /// would be the full path to the original source file if the reference is embedded.
        /// </summary>
        /// <param name="file">Describes the source file.</param>
        /// <param name="properties">Collection of key/value pair specifying the GetReferences services specific properties.
        /// Call FileReferenceServiceConfiguration.Properties to get hints of the provided. Could be null.</param>
        /// <returns>The references</returns>
        GetReferencesResult GetReferences(SourceFile file, IDictionary<string, string> properties);

        /// <summary>
        /// Indicates whether the provider supports update references in a file.
        /// </summary>
        bool SupportsUpdate { get; }

        /// <summary>
        /// Gets the update the references.
        /// </summary>
        /// <param name="file">Describes the source file.</param>
        /// <param name="references">The file's references.</param>
        /// <param name="properties">Collection of key/value pair specifying the GetReferences services specific properties.
        /// Call FileReferenceServiceConfiguration.Properties to get hints of the provided. Could be null.</param>
        /// <returns>Updated references with applied rules</returns>
        UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, IDictionary<string, string> properties);
    }
}
