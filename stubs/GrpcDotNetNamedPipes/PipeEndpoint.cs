// Stand-in for the GrpcDotNetNamedPipes package (not served here): Mono gives no gRPC transport over
// Windows named pipes, so a "pipe" is a gRPC server on 127.0.0.1 whose port is published in a file
// named after the pipe, in the temporary folder, for the channel to find.
using System.IO;

namespace GrpcDotNetNamedPipes
{
    internal static class PipeEndpoint
    {
        public static string PortFile(string pipeName) =>
            Path.Combine(Path.GetTempPath(), "grpc-pipe-" + pipeName + ".port");
    }
}
