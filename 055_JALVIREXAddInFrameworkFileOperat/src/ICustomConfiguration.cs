using System.AddIn.Contract;
using System.AddIn.Pipeline;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// This is the interface for the customer configuration that is relyed beteen the Host and the Provider
    /// 
    /// </summary>
    [AddInContract]
    public interface ICustomConfiguration : IContract {
        /// <summary>
        /// Gets the file path of the xml file which contains the custom configuration of the provider (FileReference and/or FileProperty)
        /// </summary>
        string ProviderCustomConfigurationFilePath { get; }
    }
}
