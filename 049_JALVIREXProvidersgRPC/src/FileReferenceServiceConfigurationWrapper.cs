/*
 * Serves a file reference service's configuration over gRPC. Each unary call reads one setting
 * from the wrapped contract configuration when it is invoked and converts it with the
 * contract-to-protobuf factory. Extension lists become string-list messages, and flags, priority
 * and enabled state become their own configuration messages. Properties streams the configured
 * property list one message at a time.
 */
using System.Threading.Tasks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Providers.gRPC
{
  public sealed class FileReferenceServiceConfigurationWrapper : FileReferenceServiceConfiguration.FileReferenceServiceConfigurationBase
  {
    /// <summary>
    /// Read on every call rather than copied, so replies follow later changes to this object.
    /// </summary>
    private readonly IFileReferenceServiceConfiguration _fileReferenceServiceConfiguration;
    private readonly IContractToProtobufFactory _contractToProtobufFactory;

    public FileReferenceServiceConfigurationWrapper(IFileReferenceServiceConfiguration service
      ,IContractToProtobufFactory contractToProtobufFactory
    )
    {
      _fileReferenceServiceConfiguration = service;
      _contractToProtobufFactory = contractToProtobufFactory;
    }

    public override Task<BoolCfg> CacheEnabled(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateBoolCfg(_fileReferenceServiceConfiguration.CacheEnabled));
    }

    public override Task<EnabledStatusCfg> Enabled(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateEnabledStatusCfg(_fileReferenceServiceConfiguration.Enabled));
    }

    /// <summary>
    /// Filtered, supported and unsupported extensions all use CreateStringsCfg and differ only in
    /// which list is read.
    /// </summary>
    public override Task<StringsCfg> FilteredExtensions(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateStringsCfg(_fileReferenceServiceConfiguration.FilteredExtensions));
    }

    public override Task<IntegerCfg> Priority(Empty request, ServerCallContext context)
    {
      return Task.FromResult(_contractToProtobufFactory.CreateIntegerCfg(_fileReferenceServiceConfiguration.Priority));
    }

    /// <summary>
    /// Properties() is read once per request, and each entry is converted and written in order.
    /// Each write is awaited before the next because the stream allows one pending write, and an
    /// empty result yields an empty stream.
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
  }
}
