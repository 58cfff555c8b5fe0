/*
 * Registers the file operation provider's gRPC wrappers with the service registry during
 * construction, keyed by their contract interfaces. The provider wrapper is always registered. The
 * file reference and file property wrappers are registered only when the factory returns them.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Contracts;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class FileOperationProviderServiceRegisterer : ServiceRegistererBase, ICreateOnStartup
    {
        public FileOperationProviderServiceRegisterer(IServiceRegistry registry, IFileOperationProviderFactory fileOperationproviderFactory)
        {
            var fileOperationProviderWrapper = fileOperationproviderFactory.CreateFileOperationProviderWrapper();
            registry.Register<IFileOperationProvider>(fileOperationProviderWrapper);

            FileReferenceServiceWrapper? fileReferenceServiceWrapper = fileOperationproviderFactory.CreateFileReferenceServiceWrapper();
            // A null wrapper here means the provider has no file reference service.
            RegisterIfNotNull<IFileReferenceService>(registry, fileReferenceServiceWrapper);

            FilePropertyServiceWrapper? filePropertyServiceWrapper = fileOperationproviderFactory.CreateFilePropertyServiceWrapper();
            RegisterIfNotNull<IFilePropertyService>(registry, filePropertyServiceWrapper);
        }
    }
}
