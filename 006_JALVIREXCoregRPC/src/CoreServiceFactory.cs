/*
 * Builds host-side objects that present a remote add-in, reached through a gRPC CallInvoker, as
 * contract interfaces. Each Create method makes new generated clients over the given invoker and
 * wraps them, and composite objects are put together from sub-wrappers built from that same
 * invoker, so all their calls share one channel. The two injected factories are shared by every
 * wrapper made here. CreateCallbackBinder works the other way, binding host objects as services
 * that the add-in can call.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Core.gRPC
{
    internal sealed class CoreServiceFactory : ICoreServiceFactory
    {
        /// <summary>
        /// Shared by every wrapper and binder this factory creates, and never replaced.
        /// </summary>
        private readonly IProtobufFactory _protoBufFactory;
        private readonly IContractToProtobufFactory _contractToProtobufFactory;

        public CoreServiceFactory(IProtobufFactory protoBufFactory, IContractToProtobufFactory contractToProtobufFactory)
        {
            _protoBufFactory = protoBufFactory;
            _contractToProtobufFactory = contractToProtobufFactory;
        }

        /// <summary>
        /// Creating this result contacts the add-in at once, because the configuration wrapper's
        /// constructor makes two remote calls to read its IsNull flags.
        /// </summary>
        public IFileOperationProviderConfiguration CreateFileOperationProviderConfiguration(CallInvoker callInvoker)
        {
            var providerConfigClient = CreateFileOperationProviderConfigurationClient(callInvoker);
            var filePropertyConfig = CreateFilePropertyServiceConfiguration(callInvoker);
            // Both sub-configuration wrappers are always built, and the outer wrapper later
            // decides, from the remote flags, whether to hand them out or return null.
            var fileReferenceConfig = CreateFileReferenceServiceConfiguration(callInvoker);

            return new FileOperationProviderConfigurationWrapper(providerConfigClient, _protoBufFactory, filePropertyConfig, fileReferenceConfig);
        }
        public IFilePropertyServiceConfiguration CreateFilePropertyServiceConfiguration(CallInvoker callInvoker)
        {
            return new FilePropertyServiceConfigurationWrapper(CreateFilePropertyServiceConfigurationClient(callInvoker), _protoBufFactory);
        }

        private IFileReferenceServiceConfiguration CreateFileReferenceServiceConfiguration(CallInvoker callInvoker)
        {
            return new FileReferenceServiceConfigurationWrapper(CreateFileReferenceServiceConfigurationClient(callInvoker), _protoBufFactory);
        }

        /// <summary>
        /// The callback binder is passed through unused here; its Bind methods run only when
        /// Initialize is called on the returned provider.
        /// </summary>
        public IFileOperationProvider CreateFileOperationProvider(CallInvoker callInvoker, ICallbackBinder callbackBinder)
        {
            var providerClient = CreateFileOperationProviderClient(callInvoker);
            var fileReferenceService = CreateFileReferenceService(callInvoker);
            var filePropertyService = CreateFilePropertyService(callInvoker);
            // The reference and property service wrappers are built on the same invoker as the
            // provider client, so they reach the same remote process.
            return new FileOperationProviderWrapper(providerClient, _contractToProtobufFactory, callbackBinder, fileReferenceService, filePropertyService);
        }

        public IProviderProcess CreateProviderProcess(CallInvoker callInvoker)
        {
            // ProviderProcessWrapper is the only wrapper built without a protobuf factory.
            return new ProviderProcessWrapper(CreateProviderProcessClient(callInvoker));
        }

        #region Private methods

        /// <summary>
        /// Each helper only constructs a generated client over the invoker, which does not itself
        /// make a remote call.
        /// </summary>
        private FileProperyServiceConfiguration.FileProperyServiceConfigurationClient CreateFilePropertyServiceConfigurationClient(CallInvoker callInvoker)
        {
            return new FileProperyServiceConfiguration.FileProperyServiceConfigurationClient(callInvoker);
        }

        private FileReferenceServiceConfiguration.FileReferenceServiceConfigurationClient CreateFileReferenceServiceConfigurationClient(CallInvoker callInvoker)
        {
            return new FileReferenceServiceConfiguration.FileReferenceServiceConfigurationClient(callInvoker);
        }

        private FileOperationProvider.FileOperationProviderClient CreateFileOperationProviderClient(CallInvoker callInvoker)
        {
            return new FileOperationProvider.FileOperationProviderClient(callInvoker);
        }

        private FileOperationProviderConfiguration.FileOperationProviderConfigurationClient CreateFileOperationProviderConfigurationClient(CallInvoker callInvoker)
        {
            return new FileOperationProviderConfiguration.FileOperationProviderConfigurationClient(callInvoker);
        }

        private FileReferenceService.FileReferenceServiceClient CreateFileReferenceServiceClient(CallInvoker callInvoker)
        {
            return new FileReferenceService.FileReferenceServiceClient(callInvoker);
        }

        private FilePropertyService.FilePropertyServiceClient CreateFilePropertyServiceClient(CallInvoker callInvoker)
        {
            return new FilePropertyService.FilePropertyServiceClient(callInvoker);
        }

        private ProviderProcess.ProviderProcessClient CreateProviderProcessClient(CallInvoker callInvoker)
        {
            return new ProviderProcess.ProviderProcessClient(callInvoker);
        }

        /// <summary>
        /// The binder shares this factory's converters, and each Bind call on it registers another
        /// service on serviceBinder.
        /// </summary>
        public ICallbackBinder CreateCallbackBinder(ServiceBinderBase serviceBinder)
        {
            return new CallbackBinder(_protoBufFactory, serviceBinder, _contractToProtobufFactory);
        }
        #endregion

        #region private helpers

        private FilePropertyServiceWrapper CreateFilePropertyService(CallInvoker callInvoker)
        {
            var fileReferenceService = CreateFilePropertyServiceClient(callInvoker);
            // Despite its name, fileReferenceService here holds the file property client.
            return new FilePropertyServiceWrapper(_protoBufFactory, _contractToProtobufFactory, fileReferenceService);
        }

        private FileReferenceServiceWrapper CreateFileReferenceService(CallInvoker callInvoker)
        {
            var fileReferenceService = CreateFileReferenceServiceClient(callInvoker);
            return new FileReferenceServiceWrapper(_protoBufFactory, _contractToProtobufFactory, fileReferenceService);
        }

        #endregion
    }
}
