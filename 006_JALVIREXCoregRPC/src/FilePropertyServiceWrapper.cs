/*
 * Adapts the host's IFilePropertyService contract onto a generated gRPC client: each member
 * converts its contract arguments into a protobuf request, makes one blocking call, and either
 * returns the reply or discards it. Argument-free calls reuse the Empty message supplied by the
 * protobuf factory. Members are explicit interface implementations, so callers reach them only
 * through IFilePropertyService. A failed call surfaces as the gRPC RpcException, which the add-in
 * exception classifier treats as a remoting failure.
 */
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;

namespace JALVIREX.Core.gRPC;

internal sealed class FilePropertyServiceWrapper : IFilePropertyService
{
    public FilePropertyServiceWrapper(IProtobufFactory protobufFactory,
                                      IContractToProtobufFactory contractToProtobufFactory,
                                      FilePropertyService.FilePropertyServiceClient client)

    {
        _protobufFactory = protobufFactory;
        _contractToProtobufFactory = contractToProtobufFactory;
        _client = client;
    }

    /// <summary>
    /// Shared request for calls that take no arguments; fetched from the factory on every use
    /// rather than cached here.
    /// </summary>
    private Empty Empty => _protobufFactory.Empty;

    /// <summary>
    /// Makes a round trip to the add-in on every read, so callers that check it repeatedly pay one
    /// call each time.
    /// </summary>
    bool IFilePropertyService.SupportsUpdate =>
        _client.SupportsUpdate(Empty).Value;

    IFilePropertyDefinitionResult IFilePropertyService.CreateCustomPropertyDefinition(string displayName,
                                                                                      DataTypeEnum dataType)
    {

        CreateCustomPropertyDefinitionMessage request =
            _contractToProtobufFactory.CreateCreateCustomPropertyDefinitionMessage(displayName, dataType);

        // The reply message is returned as the contract result directly, so the generated reply
        // type must implement IFilePropertyDefinitionResult.
        return _client.CreateCustomPropertyDefinition(request);
    }

    /// <summary>
    /// Returns only the configuration field of the reply, not the reply itself.
    /// </summary>
    IFilePropertyServiceCustomConfiguration IFilePropertyService.GetCustomConfiguration() =>
        _client.GetCustomConfiguration(Empty).FilePropertyServiceCustomConfiguration;

    IGetFilePropertiesResult IFilePropertyService.GetFileProperties(ISourceFile file,
                                                                    IDictionary<string, string> properties)
    {
        GetFilePropertiesMessage request = _contractToProtobufFactory.CreateGetFilePropertiesMessage(file, properties);
        return _client.GetFileProperties(request);
    }

    IFilePropertyDefinitionResult IFilePropertyService.GetFilePropertyDefinition(string propId,
                                                                                 string propSetId,
                                                                                 DataTypeEnum dataType)
    {
        GetFilePropertyDefinitionMessage request =
            _contractToProtobufFactory.CreateGetFilePropertyDefinitionMessage(propId, propSetId, dataType);
        return _client.GetFilePropertyDefinition(request);
    }

    void IFilePropertyService.Initialize(IFilePropertyServiceCustomConfiguration customConfig)
    {
        FilePropertyServiceCustomConfigurationMessage request =
            _contractToProtobufFactory.CreateFilePropertyServiceCustomConfigurationMessage(customConfig);

        // The reply carries nothing the contract needs, so it is discarded; only a thrown
        // RpcException reports failure.
        _ = _client.Initialize(request);
    }

    void IFilePropertyService.SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        => _ = _client.SetProperties(_contractToProtobufFactory.CreateThisPropertiesMessage(properties, values));

    void IFilePropertyService.UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig)
    {
        // Unlike Initialize, a null configuration is allowed here: cfg stays null and the protobuf
        // factory builds the request message without a configuration.
        FilePropertyServiceCustomConfiguration? cfg = customConfig is not null
            ? _contractToProtobufFactory.CreateFilePropertyServiceCustomConfiguration(customConfig)
            : null;

        FilePropertyServiceCustomConfigurationMessage request =
            _protobufFactory.CreateFilePropertyServiceCustomConfigurationMessage(cfg);

        _ = _client.UpdateCustomConfiguration(request);
    }

    IUpdateFilePropertiesResult IFilePropertyService.UpdateFileProperties(ISourceFile file,
                                                                          IEnumerable<IFilePropertyIn> fileProperties,
                                                                          IDictionary<string, string> properties)
    {
        UpdateFilePropertiesMessage message =
            _contractToProtobufFactory.CreateUpdateFilePropertiesMessage(file, fileProperties, properties);

        // As with the other result-returning calls, the gRPC reply doubles as the contract result.
        return _client.UpdateFileProperties(message);
    }

    void IFilePropertyService.UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        => _ = _client.UpdateProperties(_contractToProtobufFactory.CreateThisPropertiesMessage(properties, values));

    private readonly IProtobufFactory _protobufFactory;
    private readonly IContractToProtobufFactory _contractToProtobufFactory;
    private readonly FilePropertyService.FilePropertyServiceClient _client;
}
