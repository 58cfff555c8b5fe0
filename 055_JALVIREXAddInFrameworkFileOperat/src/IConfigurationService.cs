using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.References;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// This service is added to the provider instance context and is provided by the host.
    /// It provides access to global existing configurations.
    /// </summary>
    [AddInContract]
    public interface IConfigurationService : IContract {
        /// <summary>
        /// Get the configuration of an existing FileReferenceService. To succees there must be a FileReferenceService registered with the passed <paramref name="providerId"/>
        /// </summary>
        IFileReferenceServiceConfiguration GetFileRefServiceConfiguration(Guid providerId);
    }
}
