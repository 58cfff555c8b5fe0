/*
 * Handles a remote shutdown request. Stopping is started on a thread-pool task, and the empty
 * reply is returned at once without waiting for it.
 */
using System.Threading.Tasks;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Providers.gRPC.Interfaces;
using Grpc.Core;

namespace JALVIREX.Providers.gRPC.ServiceImplementations
{
  internal sealed class ProviderProcessService : ProviderProcess.ProviderProcessBase
  {
    private readonly IProviderStopper _providerStopper;
    private readonly IProtobufFactory _protobufFactory;

    public ProviderProcessService(IProviderStopper providerStopper, IProtobufFactory protobufFactory)
    {
      _providerStopper = providerStopper;
      _protobufFactory = protobufFactory;
    }

    #region Overrides of ProviderProcessBase

    public override Task<Empty> ShutDown(Empty request, ServerCallContext context)
    {
      // Not awaited, so the reply can go out while stopping proceeds; errors from Stop are not
      // reported to this caller.
      Task.Run(_providerStopper.Stop);
      return Task.FromResult(_protobufFactory.Empty);
    }

    #endregion
  }
}
