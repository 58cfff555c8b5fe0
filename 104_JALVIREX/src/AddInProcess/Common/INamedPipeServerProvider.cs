/*
 * Exposes a gRPC named-pipe server instance through one read-only property.
 */
using gRPCDotNetNamedPipes.Contracts;

namespace JALVIREX.AddInProcess.Common
{
  internal interface INamedPipeServerProvider
  {
    INamedPipeServer Server { get; }
  }
}
