/*
 * Factory contract producing wrappers for the file operation provider and its reference and
 * property services.
 */
namespace JALVIREX.Providers.gRPC
{
    interface IFileOperationProviderFactory
    {
        FileOperationProviderWrapper CreateFileOperationProviderWrapper();
        FileReferenceServiceWrapper CreateFileReferenceServiceWrapper();
        FilePropertyServiceWrapper CreateFilePropertyServiceWrapper();
    }
}
