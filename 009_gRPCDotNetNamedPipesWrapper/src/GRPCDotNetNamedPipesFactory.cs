using GrpcDotNetNamedPipes;
using gRPCDotNetNamedPipes.Contracts;

namespace gRPCDotNetNamedPipesWrapper
{
    /// <summary>
    /// Wrapper around gRPC-Dotnet-NamedPipes library.
    /// </summary>
    /// <seealso cref="gRPCDotNetNamedPipes.Contracts.IGRPCDotNetNamedPipesFactory" />
    internal sealed class GRPCDotNetNamedPipesFactory : IGRPCDotNetNamedPipesFactory
    {
        /// <summary>
        /// Creates the named pipe server.
        /// </summary>
        /// <param name="pipeName">Name of the pipe.</param>
        public INamedPipeServer CreateNamedPipeServer(string pipeName)
        {
            // The returned server is not started; callers must call Start after binding services
            // and own its disposal.
            return new NamedPipeServerWrapper(new NamedPipeServer(pipeName));
        }

        /// <summary>
        /// Creates the named pipe channel.
        /// </summary>
        /// <param name="pipeName">Name of the pipe.</param>
        public global::Grpc.Core.CallInvoker CreateNamedPipeChannel(string pipeName)
        {
            // The "." server name targets a pipe on the local machine only, so the channel reaches
            // processes on this host.
            return new GrpcDotNetNamedPipes.NamedPipeChannel(".", pipeName);
        }
    }
}
