/*
 * Expose an add-in's file-reference provider to the host over gRPC. The configuration wrapper
 * answers each setting with a fresh call to the add-in, and the service wrapper converts contract
 * arguments into protobuf requests, returning replies as contract results. Both share the protobuf
 * factory's Empty message for calls that take no arguments.
 */
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;

namespace JALVIREX.Core.gRPC;

/// <summary>
/// Read-only view of a provider's configuration in which each property performs one blocking gRPC
/// call per read, with no caching.
/// </summary>
internal sealed class FileReferenceServiceConfigurationWrapper :
    IFileReferenceServiceConfiguration
{
    public FileReferenceServiceConfigurationWrapper(
        FileReferenceServiceConfiguration.FileReferenceServiceConfigurationClient client,
        IProtobufFactory protoBufFactory)
    {
        _client = client;
        _protobufFactory = protoBufFactory;
    }

    private Empty Empty => _protobufFactory.Empty;

    /// <summary>
    /// Each reply message is returned as the configuration value itself, so the generated reply
    /// types implement the matching configuration interfaces.
    /// </summary>
    public IStringsCfg FilteredExtensions => _client.FilteredExtensions(Empty);
    public IEnabledStatusCfg Enabled => _client.Enabled(Empty);
    public IBoolCfg CacheEnabled => _client.CacheEnabled(Empty);
    public IBoolCfg ThreadSafe => _client.ThreadSafe(Empty);
    public IStringsCfg SupportedExtensions => _client.SupportedExtensions(Empty);
    public IStringsCfg UnsupportedExtensions => _client.UnsupportedExtensions(Empty);
    public IIntegerCfg Priority => _client.Priority(Empty);

    /// <summary>
    /// Server-streaming call: the call begins when Properties() runs, and its response stream of
    /// provider properties is exposed as a synchronous sequence.
    /// </summary>
    public IEnumerable<IProviderProperty> Properties() =>
        _client.Properties(Empty).ResponseStream.ReadAllAsync().ToEnumerable();

    private readonly FileReferenceServiceConfiguration.FileReferenceServiceConfigurationClient _client;
    private readonly IProtobufFactory _protobufFactory;
}

/// <summary>
/// Unlike the file-property wrapper, set and update here share CreatePropertiesMessage and a plain
/// PropertiesMessage request.
/// </summary>
internal sealed class FileReferenceServiceWrapper : IFileReferenceService
{
    public FileReferenceServiceWrapper(IProtobufFactory protobufFactory,
                                       IContractToProtobufFactory contractToProtobufFactory,
                                       FileReferenceService.FileReferenceServiceClient client)

    {
        _protobufFactory = protobufFactory;
        _contractToProtobufFactory = contractToProtobufFactory;
        _client = client;
    }

    private Empty Empty => _protobufFactory.Empty;

    /// <summary>
    /// Queries the add-in on every read.
    /// </summary>
    public bool SupportsUpdate => _client.SupportsUpdate(Empty).Value;

    public IGetReferencesResult GetReferences(ISourceFile file, IDictionary<string, string> properties)
    {
        GetReferencesMessage request = _contractToProtobufFactory.CreateGetReferencesMessage(file, properties);

        return _client.GetReferences(request);
    }

    public void SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
    {
        PropertiesMessage request = _contractToProtobufFactory.CreatePropertiesMessage(properties, values);

        // Only the side effect matters, so the reply is dropped; failures arrive as RpcException.
        _ = _client.SetProperties(request);
    }

    public void UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
    {
        PropertiesMessage request = _contractToProtobufFactory.CreatePropertiesMessage(properties, values);

        _ = _client.UpdateProperties(request);
    }

    public IUpdateReferencesResult UpdateReferences(ISourceFile file,
                                                    IEnumerable<IFileReferenceIn> references,
                                                    IDictionary<string, string> properties)
    {
        UpdateReferencesMessage request =
            _contractToProtobufFactory.CreateUpdateReferencesMessage(file, references, properties);

        // The reply message is handed back as the IUpdateReferencesResult.
        return _client.UpdateReferences(request);
    }

    private readonly IProtobufFactory _protobufFactory;
    private readonly IContractToProtobufFactory _contractToProtobufFactory;
    private readonly FileReferenceService.FileReferenceServiceClient _client;
}
