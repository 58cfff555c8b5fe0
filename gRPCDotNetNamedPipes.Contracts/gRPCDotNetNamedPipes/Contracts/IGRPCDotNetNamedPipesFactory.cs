using Grpc.Core;

namespace gRPCDotNetNamedPipes.Contracts
{
    public interface IGRPCDotNetNamedPipesFactory
    {
        INamedPipeServer CreateNamedPipeServer(string pipeName);

        CallInvoker CreateNamedPipeChannel(string pipeName);
    }
}
