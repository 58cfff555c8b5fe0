/*
 * Exposes a remote file operation provider through IFileOperationProvider. It holds the file
 * reference and file property service wrappers the factory built over the same channel. Initialize
 * first binds host callbacks for the logger and the configuration service, then sends the
 * converted initialization context. That order means the add-in can already call back while it
 * handles Initialize.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using FileOperationProvider = JALVIREX.AddIns.Protobufs.FileOperationProvider;
using Autodesk.Common.Exceptions;

namespace JALVIREX.Core.gRPC
{
    internal sealed class FileOperationProviderWrapper : IFileOperationProvider
    {
        private readonly FileOperationProvider.FileOperationProviderClient _client;

        private readonly IContractToProtobufFactory _contractToProtobufFactory;

        private readonly ICallbackBinder _callbackBinder;

        public FileOperationProviderWrapper(FileOperationProvider.FileOperationProviderClient client, IContractToProtobufFactory contractToProtobufFactory, ICallbackBinder callbackBinder,
            IFileReferenceService fileReferenceService, IFilePropertyService filePropertyService)
        {
            _client = client;
            _contractToProtobufFactory = contractToProtobufFactory;
            _callbackBinder = callbackBinder;
            FileReferenceService = fileReferenceService;
            FilePropertyService = filePropertyService;
        }

        public IFileReferenceService FileReferenceService { get; }

        public IFilePropertyService FilePropertyService { get; }

        public void Initialize(IInitializationContext initContext)
        {
            ExceptionUtils.GetNonNullOrThrow(initContext.Logger, nameof(initContext.Logger)); //Logger is required in case of exceptions when initializing. Other parameters can be null

            // setup channel for callback requests
            _callbackBinder.BindLogger(initContext.Logger);
            // A null ConfigurationService reaches the ConfigurationService constructor, which
            // throws ArgumentNullException before any remote call is made.
            _callbackBinder.BindConfigurationService(initContext.ConfigurationService);

            // The contract context is converted only after the callbacks are bound, so a failed
            // binding means no request is sent.
            var protoInitContext = _contractToProtobufFactory.CreateInitializationContext(initContext);
            // The reply to Initialize is ignored, and a failed call throws to the caller.
            _client.Initialize(protoInitContext);
        }
    }
}
