/*
 * Exposes a gRPC ServiceBinderBase through a read-only Binder property.
 */
using Grpc.Core;

namespace JALVIREX.Providers.gRPC.Interfaces
{
    public interface IBinderBaseProvider
    {
        ServiceBinderBase Binder { get; }
    }
}
