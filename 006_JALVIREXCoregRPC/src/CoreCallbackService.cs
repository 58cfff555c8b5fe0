/*
 * Receives the remote add-in's StartupComplete call and hands it to the host's ICoreCallback, then
 * replies with the shared Empty message. As with the other callback services, the constructor
 * checks its dependencies for null and then registers the instance on the given binder.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;
using System;
using System.Threading.Tasks;

namespace JALVIREX.Core.gRPC
{
    internal sealed class CoreCallbackService : CoreCallback.CoreCallbackBase
    {
        private readonly ICoreCallback _coreCallbackService;
        private readonly IProtobufFactory _protobufFactory;

        public CoreCallbackService(ICoreCallback coreCallbackService, IProtobufFactory protobufFactory, ServiceBinderBase serviceBinderBase)
        {
            _coreCallbackService = coreCallbackService ?? throw new ArgumentNullException(nameof(coreCallbackService));
            _protobufFactory = protobufFactory ?? throw new ArgumentNullException(nameof(protobufFactory));
            // Registration comes after the fields are set, so an incoming call never sees them
            // unassigned.
            CoreCallback.BindService(serviceBinderBase, this);
        }

        #region Overrides

        public override Task<Empty> StartupComplete(Empty request, ServerCallContext context)
        {
            _coreCallbackService.StartupComplete();
            // The reply is produced only after the host callback has returned.
            return Task.FromResult(_protobufFactory.Empty);
        }
        #endregion
    }
}
