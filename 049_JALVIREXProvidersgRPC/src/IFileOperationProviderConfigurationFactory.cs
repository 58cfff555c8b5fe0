/*
 * Declares a factory contract that builds three configuration wrappers, one each for file
 * operations, file references and file properties.
 */
namespace JALVIREX.Providers.gRPC
{
    interface IFileOperationProviderConfigurationFactory
    {
        FileOperationProviderConfigurationWrapper CreateFileOperationProviderConfigurationWrapper();
        FileReferenceServiceConfigurationWrapper CreateFileReferenceServiceConfigurationWrapper();
        FilePropertyServiceConfigurationWrapper CreateFilePropertyServiceConfigurationWrapper();
    }
}
