/*
 * Exposes a gRPC CallInvoker through a read-only Channel property for callbacks.
 */
using Grpc.Core;

namespace JALVIREX.Providers.gRPC.Interfaces
{
    public interface ICallbackChannelProvider
    {
        CallInvoker Channel { get; }
    }
}
