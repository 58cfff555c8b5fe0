using System.AddIn.Contract;
using System.AddIn.Pipeline;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// This is the interface for a provider. It will be created for each application.
    /// </summary>
    [AddInContract]
    public interface IFileOperationProvider : IContract {
        /// <summary>
        /// Gets the reference service. This could be null if one provider should provide only one type of service e.g. <see cref="IFilePropertyService"/>
        /// </summary>
        IFileReferenceService FileReferenceService {
            // Null means this provider offers no reference service; check before use.
            get;
        }

        /// <summary>
        /// Gets the property service. This could be null if one provider should provide only one type of service e.g. <see cref="IFileReferenceService"/>
        /// </summary>
        IFilePropertyService FilePropertyService {
            // Null means this provider offers no property service.
            get;
        }

        /// <summary>
        /// Initialize the provider. This should be used to create your provider instance.
        /// </summary>
        /// <param name="initContext">Within the initialize context the host provides references to its own
        /// services and configurations.</param>
        void Initialize(IInitializationContext initContext);
    }
}
