/*
 * Exposes a file reference service over gRPC by passing request fields to the wrapped contract
 * service and converting any result with the contract-to-protobuf factory. Calls with no result
 * return the shared empty message after the service call completes. SupportsUpdate is read fresh
 * each time.
 */
using System.Threading.Tasks;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;
using FileReferenceService = JALVIREX.AddIns.Protobufs.FileReferenceService;
using IFileReferenceService = JALVIREX.AddIns.Contracts.IFileReferenceService;

namespace JALVIREX.Providers.gRPC
{
  public sealed class FileReferenceServiceWrapper : FileReferenceService.FileReferenceServiceBase
  {
    private readonly IFileReferenceService _fileReferenceService;
    private readonly IProtobufFactory _protobufFactory;
    private readonly IContractToProtobufFactory _contractToProtobufFactory;

    public FileReferenceServiceWrapper(IFileReferenceService fileReferenceService,
      IProtobufFactory protobufFactory,
      IContractToProtobufFactory contractToProtobufFactory)
    {
      _fileReferenceService = fileReferenceService;
      _protobufFactory = protobufFactory;
      _contractToProtobufFactory = contractToProtobufFactory;
    }

    /// <summary>
    /// Shared empty reply for SetProperties and UpdateProperties, fetched from the factory on each
    /// access.
    /// </summary>
    private Empty Empty => _protobufFactory.Empty;

    public override Task<UpdateReferencesResult> UpdateReferences(
      UpdateReferencesMessage request,
      ServerCallContext context)
    {
      // The file, references and properties go to the service unchanged; only the result is
      // converted.
      var result = _fileReferenceService.UpdateReferences(request.File, request.References, request.Properties);
      return Task.FromResult(_contractToProtobufFactory.CreateUpdateReferencesResult(result));
    }

    public override Task<GetReferencesResult> GetReferences(GetReferencesMessage request,
      ServerCallContext context)
    {
      var result = _fileReferenceService.GetReferences(request.File, request.Properties);
      return Task.FromResult(_contractToProtobufFactory.CreateGetReferencesResult(result)); 
    }
    public override Task<Bool> SupportsUpdate(Empty request,
      ServerCallContext context)
    {
      return Task.FromResult(_protobufFactory.CreateBool(_fileReferenceService.SupportsUpdate));
    }

    public override Task<Empty> SetProperties(PropertiesMessage request,
      ServerCallContext context)
    {
      // Properties and values arrive as two collections and are forwarded as sent. The service
      // call runs to completion before the empty reply is returned.
      _fileReferenceService.SetProperties(request.Properties, request.Values);
      return Task.FromResult(Empty);
    }

    public override Task<Empty> UpdateProperties(PropertiesMessage request,
      ServerCallContext context)
    {
      _fileReferenceService.UpdateProperties(request.Properties, request.Values);
      return Task.FromResult(Empty);
    }
  }
}
