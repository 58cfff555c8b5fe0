/*
 * Serves a file property service's configuration over gRPC. Each unary call reads one setting from
 * the wrapped contract configuration at call time and converts it, through the
 * contract-to-protobuf factory, into the matching configuration message. Properties instead
 * streams the service's property list, one message per entry. Values are not cached, so later
 * calls see changes made to the configuration object.
 */
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Providers.gRPC
{
  public sealed class FilePropertyServiceConfigurationWrapper : FileProperyServiceConfiguration.FileProperyServiceConfigurationBase
  {
    /// <summary>
    /// Holds the file property service configuration given to the constructor; every override reads
    /// from it.
    /// </summary>
    private readonly IFilePropertyServiceConfiguration _fileReferenceServiceConfiguration;
    private readonly IContractToProtobufFactory _contractToProtobufFactory;

    public FilePropertyServiceConfigurationWrapper(IFilePropertyServiceConfiguration service
      ,IContractToProtobufFactory contractToProtobufFactory
    )
    {
      _fileReferenceServiceConfiguration = service;
      _contractToProtobufFactory = contractToProtobufFactory;
    }

    #region Overrides of FileProperyServiceConfigurationBase

    /// <summary>
    /// Each unary reply is built synchronously and returned as a completed task, so a failing
    /// getter throws out of the method itself.
    /// </summary>
    public override Task<BoolCfg> CacheEnabled(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateBoolCfg(_fileReferenceServiceConfiguration.CacheEnabled));
    }

    public override Task<EnabledStatusCfg> Enabled(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateEnabledStatusCfg(_fileReferenceServiceConfiguration.Enabled));
    }

    public override Task<IntegerCfg> Priority(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateIntegerCfg(_fileReferenceServiceConfiguration.Priority));
    }

    /// <summary>
    /// Calls Properties() once, then converts and writes each entry in order. Every write is
    /// awaited because only one can be pending on the stream, and an empty sequence produces an
    /// empty stream.
    /// </summary>
    public override async Task Properties(Empty request, IServerStreamWriter<ProviderProperty> responseStream, ServerCallContext context)
    {
      var properties = _fileReferenceServiceConfiguration.Properties();

      foreach (var property in properties)
      {
        var grpcProperty = _contractToProtobufFactory.CreateProviderProperty(property);
        await responseStream.WriteAsync(grpcProperty).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// The supported and unsupported extension lists both go through CreateStringsCfg, so they
    /// share one message shape.
    /// </summary>
    public override Task<StringsCfg> SupportedExtensions(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateStringsCfg(_fileReferenceServiceConfiguration.SupportedExtensions));
    }

    public override Task<BoolCfg> ThreadSafe(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateBoolCfg(_fileReferenceServiceConfiguration.ThreadSafe));
    }

    public override Task<StringsCfg> UnsupportedExtensions(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateStringsCfg(_fileReferenceServiceConfiguration.UnsupportedExtensions));
    }

    public override Task<BoolCfg> SupportCustomConfiguration(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateBoolCfg(_fileReferenceServiceConfiguration.SupportCustomConfiguration));
    }
    #endregion
  }
}
