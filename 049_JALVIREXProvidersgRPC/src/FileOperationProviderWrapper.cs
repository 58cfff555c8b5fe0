/*
 * Exposes a file operation provider's initialization over gRPC. The incoming message's custom
 * configuration is turned into a contract initialization context and passed to the wrapped
 * provider, and an empty reply is returned once Initialize has run.
 */
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Providers.gRPC
{
  public sealed class FileOperationProviderWrapper : FileOperationProvider.FileOperationProviderBase
  {
    private readonly IFileOperationProvider _fileOperationProvider;
    private readonly IProtobufFactory _protobufFactory;
    private readonly IInitializationContextFactory _initializationContextFactory;

    public FileOperationProviderWrapper(IFileOperationProvider fileOperationProvider,
      IProtobufFactory protobufFactory,
      IInitializationContextFactory initializationContextFactory)
    {
      _fileOperationProvider = fileOperationProvider;
      _protobufFactory = protobufFactory;
      _initializationContextFactory = initializationContextFactory;
    }

    public override Task<Empty> Initialize(InitializationContext request, ServerCallContext context)
    {
      // Only CustomConfiguration is read from the request; the factory builds the contract-side
      // context that the provider takes.
      var initContext = _initializationContextFactory.CreateInitializationContext(request.CustomConfiguration);
      _fileOperationProvider.Initialize(initContext);
      return Task.FromResult(_protobufFactory.Empty);
    }
  }
}
