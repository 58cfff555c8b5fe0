/*
 * Registers host-side objects (a logger, a configuration service and a core callback) as gRPC
 * services on one shared ServiceBinderBase, so the remote add-in can call back into the host. Each
 * Bind method does its work only by constructing a service object, because that object's
 * constructor binds itself to the binder. The new instance is not kept here, and the binder holds
 * the registration.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Core.gRPC
{
    /// <summary>
    /// Binds services into a callback channel.
    /// </summary>
    internal sealed class CallbackBinder : ICallbackBinder
    {
        private readonly IProtobufFactory _protobufFactory;
        private readonly ServiceBinderBase _serviceBinderBase;
        private readonly IContractToProtobufFactory _contractToProtobufFactory;
        public CallbackBinder(IProtobufFactory protobufFactory, ServiceBinderBase serviceBinderBase, IContractToProtobufFactory contractToProtobufFactory)
        {
            _protobufFactory = protobufFactory;
            _serviceBinderBase = serviceBinderBase;
            _contractToProtobufFactory = contractToProtobufFactory;
        }

        public void BindConfigurationService(IConfigurationService service)
        {
            // The new instance is discarded on purpose: its constructor checks each dependency for
            // null and then calls BindService on _serviceBinderBase, which is the only effect
            // needed.
            new ConfigurationService(service, _protobufFactory, _serviceBinderBase, _contractToProtobufFactory);
        }

        public void BindCoreCallback(ICoreCallback coreCallback)
        {
            new CoreCallbackService(coreCallback, _protobufFactory, _serviceBinderBase);
        }

        public void BindLogger(ILogger logger)
        {
            new LoggerService(logger, _protobufFactory, _serviceBinderBase);
        }
    }
}
