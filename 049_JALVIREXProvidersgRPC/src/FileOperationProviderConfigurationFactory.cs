/*
 * Builds gRPC-side wrappers around one injected provider configuration and passes each wrapper the
 * protobuf conversion factories it needs. The main configuration wrapper is always built. The file
 * reference and file property configuration wrappers are built only when the matching
 * sub-configuration exists, so callers must handle null.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using System;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class FileOperationProviderConfigurationFactory : IFileOperationProviderConfigurationFactory
    {
        public FileOperationProviderConfigurationFactory(IFileOperationProviderConfiguration fileOperationProviderConfiguration, IProtobufFactory protobufFactory, IContractToProtobufFactory contractToProtobufFactory)
        {
            // All three dependencies are checked here, so the create methods can use them without
            // null checks.
            this.fileOperationProviderConfiguration = fileOperationProviderConfiguration ?? throw new ArgumentNullException(nameof(fileOperationProviderConfiguration));
            this.protobufFactory = protobufFactory ?? throw new ArgumentNullException(nameof(protobufFactory));
            this.contractToProtobufFactory = contractToProtobufFactory ?? throw new ArgumentNullException(nameof(contractToProtobufFactory));
        }

        /// <summary>
        /// Each call returns a new wrapper; no instance is cached.
        /// </summary>
        public FileOperationProviderConfigurationWrapper CreateFileOperationProviderConfigurationWrapper() => new FileOperationProviderConfigurationWrapper(fileOperationProviderConfiguration, protobufFactory, contractToProtobufFactory);

        public FileReferenceServiceConfigurationWrapper? CreateFileReferenceServiceConfigurationWrapper()
        {
            // Returns null when the configuration has no file reference service configuration, so
            // callers can skip registering that service.
            return fileOperationProviderConfiguration.FileReferenceServiceConfiguration is null ? null : new FileReferenceServiceConfigurationWrapper(fileOperationProviderConfiguration.FileReferenceServiceConfiguration, contractToProtobufFactory);
        }

        public FilePropertyServiceConfigurationWrapper? CreateFilePropertyServiceConfigurationWrapper()
        {
            // Follows the same null rule for the file property service configuration.
            return fileOperationProviderConfiguration.FilePropertyServiceConfiguration is null ? null : new FilePropertyServiceConfigurationWrapper(fileOperationProviderConfiguration.FilePropertyServiceConfiguration, contractToProtobufFactory);
        }

        private readonly IFileOperationProviderConfiguration fileOperationProviderConfiguration;
        private readonly IProtobufFactory protobufFactory;
        private readonly IContractToProtobufFactory contractToProtobufFactory;
    }
}
