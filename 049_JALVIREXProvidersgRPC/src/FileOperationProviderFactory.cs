/*
 * Builds the gRPC service wrappers around one injected file operation provider, and also builds
 * the provider process service. The main provider wrapper and the process service are always
 * created. The file reference and file property service wrappers exist only when the provider
 * exposes those services; otherwise their create methods return null. Each create call builds a
 * new instance from the dependencies held here.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Providers.gRPC.ServiceImplementations;
using System;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class FileOperationProviderFactory : IFileOperationProviderFactory
    {
        public FileOperationProviderFactory(IFileOperationProvider fileOperationProvider, IProviderStopper providerStopper, IProtobufFactory protobufFactory, IContractToProtobufFactory contractToProtobufFactory, IInitializationContextFactory initializationContextFactory)
        {
            // A null dependency fails here at construction rather than when a wrapper is first
            // created.
            this.fileOperationProvider = fileOperationProvider ?? throw new ArgumentNullException(nameof(fileOperationProvider));
            this.providerStopper = providerStopper ?? throw new ArgumentNullException(nameof(providerStopper));
            this.protobufFactory = protobufFactory ?? throw new ArgumentNullException(nameof(protobufFactory));
            this.contractToProtobufFactory = contractToProtobufFactory ?? throw new ArgumentNullException(nameof(contractToProtobufFactory));
            this.initializationContextFactory = initializationContextFactory ?? throw new ArgumentNullException(nameof(initializationContextFactory));
        }

        /// <summary>
        /// Only the main wrapper receives the initialization context factory; the service wrappers
        /// receive the contract-to-protobuf factory instead.
        /// </summary>
        public FileOperationProviderWrapper CreateFileOperationProviderWrapper() => new FileOperationProviderWrapper(fileOperationProvider, protobufFactory, initializationContextFactory);

        /// <summary>
        /// Builds the same kind of service as ProvidersGrpcFactory.CreateProviderProcessService,
        /// from the same two dependencies.
        /// </summary>
        public ProviderProcessService CreateProviderProcessService() => new ProviderProcessService(providerStopper, protobufFactory);

        public FileReferenceServiceWrapper? CreateFileReferenceServiceWrapper()
        {
            return fileOperationProvider.FileReferenceService is null ? null : new FileReferenceServiceWrapper(fileOperationProvider.FileReferenceService, protobufFactory, contractToProtobufFactory);
        }

        public FilePropertyServiceWrapper? CreateFilePropertyServiceWrapper()
        {
            return fileOperationProvider.FilePropertyService is null ? null : new FilePropertyServiceWrapper(fileOperationProvider.FilePropertyService, protobufFactory, contractToProtobufFactory);
        }

        private readonly IFileOperationProvider fileOperationProvider;
        private readonly IProviderStopper providerStopper;
        private readonly IProtobufFactory protobufFactory;
        private readonly IContractToProtobufFactory contractToProtobufFactory;
        private readonly IInitializationContextFactory initializationContextFactory;
    }
}
