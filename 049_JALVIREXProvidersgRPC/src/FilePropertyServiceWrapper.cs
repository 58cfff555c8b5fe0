/*
 * Exposes a file property service over gRPC by forwarding each call to the wrapped contract
 * service. Request fields are passed straight through, and data types and custom configuration
 * messages are converted by explicit casts. Results come back through the contract-to-protobuf
 * factory. Calls that produce no result return the shared empty message only after the service
 * call has finished, so a client's reply means the work is done.
 */
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using IFilePropertyService = JALVIREX.AddIns.Contracts.IFilePropertyService;

namespace JALVIREX.Providers.gRPC
{
  public sealed class FilePropertyServiceWrapper : FilePropertyService.FilePropertyServiceBase
  {
    private readonly IFilePropertyService _filePropertyService;
    private readonly IProtobufFactory _protobufFactory;
    private readonly IContractToProtobufFactory _contractToProtobufFactory;

    public FilePropertyServiceWrapper(IFilePropertyService service,
      IProtobufFactory protobufFactory,
      IContractToProtobufFactory contractToProtobufFactory)
    {
      _filePropertyService = service;
      _protobufFactory = protobufFactory;
      _contractToProtobufFactory = contractToProtobufFactory;
    }

    /// <summary>
    /// Shared empty reply, taken from the protobuf factory on each access and used by the calls
    /// that return nothing.
    /// </summary>
    private Empty Empty => _protobufFactory.Empty;

    public override Task<Empty> Initialize(FilePropertyServiceCustomConfigurationMessage request, Grpc.Core.ServerCallContext context)
    {
      // The message's configuration is cast straight to the contract interface. The object must
      // implement that interface, or the cast throws InvalidCastException before Initialize runs.
      _filePropertyService.Initialize((AddIns.Contracts.IFilePropertyServiceCustomConfiguration)request.FilePropertyServiceCustomConfiguration);
      return Task.FromResult(Empty);
    }

    public override Task<Empty> UpdateCustomConfiguration(FilePropertyServiceCustomConfigurationMessage request, Grpc.Core.ServerCallContext context)
    {
      _filePropertyService.UpdateCustomConfiguration((AddIns.Contracts.IFilePropertyServiceCustomConfiguration)request.FilePropertyServiceCustomConfiguration);
      return Task.FromResult(Empty);
    }

    public override Task<FilePropertyDefinitionResult> CreateCustomPropertyDefinition(CreateCustomPropertyDefinitionMessage request, Grpc.Core.ServerCallContext context)
    {
      // DataType is cast to the contract DataTypeEnum. If both are enums, the cast maps by
      // underlying number, not by name, so the two numberings have to line up.
      var result = _filePropertyService.CreateCustomPropertyDefinition(request.DisplayName, (DataTypeEnum)request.DataType); 
      return Task.FromResult(_contractToProtobufFactory.CreateFilePropertyDefinitionResult(result));
    }

    public override Task<FilePropertyServiceCustomConfigurationMessage> GetCustomConfiguration(Empty request, Grpc.Core.ServerCallContext context)
    {
      var result = _filePropertyService.GetCustomConfiguration();
      return Task.FromResult(_contractToProtobufFactory.CreateFilePropertyServiceCustomConfigurationMessage(result));
    }

    public override Task<GetFilePropertiesResult> GetFileProperties(GetFilePropertiesMessage request, Grpc.Core.ServerCallContext context)
    {
      // The file and the requested property list pass through unchanged; the factory converts the
      // service's result into the reply message.
      var result = _filePropertyService.GetFileProperties(request.File, request.Properties);
      return Task.FromResult(_contractToProtobufFactory.CreateGetFilePropertiesResult(result));
    }

    public override Task<FilePropertyDefinitionResult> GetFilePropertyDefinition(GetFilePropertyDefinitionMessage request, Grpc.Core.ServerCallContext context)
    {
      var result = _filePropertyService.GetFilePropertyDefinition(request.PropId, request.PropSetId, (DataTypeEnum)request.DataType);
      return Task.FromResult(_contractToProtobufFactory.CreateFilePropertyDefinitionResult(result));
    }

    public override Task<Empty> SetProperties(ThisPropertiesMessage request, Grpc.Core.ServerCallContext context)
    {
      // Properties and values are passed as two separate collections, exactly as sent, with no
      // check here that their lengths match.
      _filePropertyService.SetProperties(request.Properties, request.Values);
      return Task.FromResult(Empty);
    }

    public override Task<Bool> SupportsUpdate(Empty request, Grpc.Core.ServerCallContext context)
    {
      return Task.FromResult(_protobufFactory.CreateBool(_filePropertyService.SupportsUpdate));
    }

    public override Task<UpdateFilePropertiesResult> UpdateFileProperties(UpdateFilePropertiesMessage request, Grpc.Core.ServerCallContext context)
    {
      var result = _filePropertyService.UpdateFileProperties(request.File, request.FileProperties, request.Properties);
      return Task.FromResult(_contractToProtobufFactory.CreateUpdatedFilePropertiesResult(result));
    }

    public override Task<Empty> UpdateProperties(ThisPropertiesMessage request, Grpc.Core.ServerCallContext context)
    {
      _filePropertyService.UpdateProperties(request.Properties, request.Values);
      return Task.FromResult(Empty);
    }
  }
}
