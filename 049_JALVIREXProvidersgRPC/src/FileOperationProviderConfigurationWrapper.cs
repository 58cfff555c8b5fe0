/*
 * Exposes a file operation provider's configuration over gRPC. Each unary override reads one
 * property of the wrapped contract configuration when it is called and turns it into a protobuf
 * reply, while Properties streams the provider's property list. Plain values such as strings, byte
 * arrays and booleans go through the protobuf factory. Configuration-typed values (enabled status,
 * integer, boolean and process settings) go through the contract-to-protobuf factory. Nothing is
 * cached, so each call reflects the configuration object's state at that moment, and two calls
 * only report whether the nested property-service and reference-service configurations are null
 * rather than returning them.
 */
namespace JALVIREX.Providers.gRPC
{
  public sealed class FileOperationProviderConfigurationWrapper : AddIns.Protobufs.FileOperationProviderConfiguration.FileOperationProviderConfigurationBase
  {
    /// <summary>
    /// Source of every value served. It is read on each call and not copied here, so changes made
    /// to this object show up in later replies.
    /// </summary>
    private readonly AddIns.Contracts.IFileOperationProviderConfiguration _serviceConfiguration;
    /// <summary>
    /// Used for the replies that carry plain values: BrandLogo, Icon, the string fields and the two
    /// null checks.
    /// </summary>
    private readonly AddIns.Protobufs.IProtobufFactory _protobufFactory;
    /// <summary>
    /// Used for the replies that carry configuration types: Enabled, Instances, LoadOnDemand,
    /// Processes, ShowAboutInfo, UnloadAfterMinutesOfInactivity and each streamed property.
    /// </summary>
    private readonly AddIns.Protobufs.IContractToProtobufFactory _contractToProtobufFactory;

    public FileOperationProviderConfigurationWrapper(
      AddIns.Contracts.IFileOperationProviderConfiguration service,
      AddIns.Protobufs.IProtobufFactory protobufFactory,
      AddIns.Protobufs.IContractToProtobufFactory contractToProtobufFactory
    )
    {
      // Arguments are stored as given, without null checks, so a null one surfaces as a
      // NullReferenceException on the first call that uses it.
      _serviceConfiguration = service;
      _protobufFactory = protobufFactory;
      _contractToProtobufFactory = contractToProtobufFactory;
    }

    #region Overrides of FileOperationProviderConfigurationBase

    public override System.Threading.Tasks.Task<AddIns.Protobufs.Bytes> BrandLogo(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      // The reply is built synchronously and returned as an already completed task. An exception
      // from the getter or the factory is thrown from this method itself instead of being stored
      // in the task.
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateBytes(_serviceConfiguration.BrandLogo));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> Copyright(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(_serviceConfiguration.Copyright));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> Credits(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(_serviceConfiguration.Credits));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> DisplayName(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(_serviceConfiguration.DisplayName));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.EnabledStatusCfg> Enabled(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_contractToProtobufFactory.CreateEnabledStatusCfg(_serviceConfiguration.Enabled));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.Bytes> Icon(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateBytes(_serviceConfiguration.Icon));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.IntegerCfg> Instances(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_contractToProtobufFactory.CreateIntegerCfg(_serviceConfiguration.Instances));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> LicenseInfoSource(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(_serviceConfiguration.LicenseInfoSource));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.BoolCfg> LoadOnDemand(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_contractToProtobufFactory.CreateBoolCfg(_serviceConfiguration.LoadOnDemand));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.ProcessesTypeCfg> Processes(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_contractToProtobufFactory.CreateProcessesTypeCfg(_serviceConfiguration.Processes));
    }

    /// <summary>
    /// Server-streaming call: Properties() is called once per request, and each entry is converted
    /// and written in order. An empty sequence ends the stream with no messages.
    /// </summary>
    public override async System.Threading.Tasks.Task Properties(AddIns.Protobufs.Empty request, Grpc.Core.IServerStreamWriter<AddIns.Protobufs.ProviderProperty> responseStream, Grpc.Core.ServerCallContext context)
    {
      var properties = _serviceConfiguration.Properties();

      foreach (var property in properties)
      {
        var grpcProperty = _contractToProtobufFactory.CreateProviderProperty(property);
        // Each write is awaited before the next because the stream writer accepts only one pending
        // write at a time. ConfigureAwait(false) avoids resuming on a captured context.
        await responseStream.WriteAsync(grpcProperty).ConfigureAwait(false);
      }
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> ReleaseInfo(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(_serviceConfiguration.ReleaseInfo));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.BoolCfg> ShowAboutInfo(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_contractToProtobufFactory.CreateBoolCfg(_serviceConfiguration.ShowAboutInfo));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> UniqueId(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      // The reply is a string message, so UniqueId is sent as the text produced by its ToString.
      var stringRep = _serviceConfiguration.UniqueId.ToString();
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(stringRep));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.IntegerCfg> UnloadAfterMinutesOfInactivity(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_contractToProtobufFactory.CreateIntegerCfg(_serviceConfiguration.UnloadAfterMinutesOfInactivity));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.String> Version(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateString(_serviceConfiguration.Version));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.Bool> FilePropertyServiceConfigurationIsNull(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      // Replies true when the nested configuration is absent, which lets a client check that it
      // exists without receiving it.
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateBool(_serviceConfiguration.FilePropertyServiceConfiguration == null));
    }

    public override System.Threading.Tasks.Task<AddIns.Protobufs.Bool> FileReferenceServiceConfigurationIsNull(AddIns.Protobufs.Empty request, Grpc.Core.ServerCallContext context)
    {
      return System.Threading.Tasks.Task.FromResult(_protobufFactory.CreateBool(_serviceConfiguration.FileReferenceServiceConfiguration == null));
    }

    #endregion
  }
}
