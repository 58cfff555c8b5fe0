using System;
using Grpc.Core;

namespace gRPCDotNetNamedPipes.Contracts
{
    /// <summary>A gRPC server listening on one named pipe.</summary>
    public interface INamedPipeServer : IDisposable
    {
        ServiceBinderBase ServiceBinder { get; }

        void Start();
    }
}
