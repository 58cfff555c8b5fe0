using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References {
    /// <summary>
    /// The configuration interface of one <see cref="IFileReferenceService"/>. The configuration for
    /// the references is always loaded without creation a provider instance. Be prepared that a provider
    /// is crashing while you request the configuration.
    /// </summary>
    public interface IFileReferenceServiceConfiguration : IFileServiceConfiguration, IContract {
        /// <summary>
        /// Gets the the supported file extensions for the externally referenced files to be filtered.
        /// </summary>
        StringsCfg FilteredExtensions {
            // Applies to the files referenced from a document, not to the document's own
            // extension.
            get;
        }
    }
}
