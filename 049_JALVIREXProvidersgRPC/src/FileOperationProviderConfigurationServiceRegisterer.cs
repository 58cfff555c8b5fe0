/*
 * Registers configuration wrappers with the service registry during construction, so the work
 * happens when the container creates this object. The main configuration wrapper is always
 * registered under IFileOperationProviderConfiguration. The two optional wrappers go through
 * RegisterIfNotNull, keyed by their contract types.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Common.Contracts;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class FileOperationProviderConfigurationServiceRegisterer : ServiceRegistererBase, ICreateOnStartup
    {
        public FileOperationProviderConfigurationServiceRegisterer(IServiceRegistry registry, IFileOperationProviderConfigurationFactory fileOperationProviderConfigurationFactory)
        {
            var fileOperationProviderConfigurationWrapper = fileOperationProviderConfigurationFactory.CreateFileOperationProviderConfigurationWrapper();
            // The generic argument, not the wrapper's own type, becomes the registry key, so
            // Activate must later be given this contract type's name.
            registry.Register<IFileOperationProviderConfiguration>(fileOperationProviderConfigurationWrapper);

            FileReferenceServiceConfigurationWrapper? fileReferenceServiceConfigurationWrapper = fileOperationProviderConfigurationFactory.CreateFileReferenceServiceConfigurationWrapper();
            RegisterIfNotNull<IFileReferenceServiceConfiguration>(registry, fileReferenceServiceConfigurationWrapper);

            FilePropertyServiceConfigurationWrapper? filePropertyServiceConfigurationWrapper = fileOperationProviderConfigurationFactory.CreateFilePropertyServiceConfigurationWrapper();
            RegisterIfNotNull<IFilePropertyServiceConfiguration>(registry, filePropertyServiceConfigurationWrapper);
        }
    }
}
