/*
 * Builds the initialization context passed to a provider: it turns the provider's
 * custom-configuration file path into a protobuf CustomConfiguration and combines it with the
 * caller's logger and the shared configuration service.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.gRPC;

internal sealed class InitializationContextFactory : IInitializationContextFactory
{
    public InitializationContextFactory(IConfigurationService configurationService,
                                        IProtobufFactory protobufFactory)
    {
        _configurationService = configurationService;
        _protobufFactory = protobufFactory;
    }

    public IInitializationContext Create(string providerCustomConfigurationFilePath, ILogger logger)
    {
        // Each call builds a new CustomConfiguration from the given path; nothing is cached
        // between providers.
        CustomConfiguration customConfiguration =
            _protobufFactory.CreateCustomConfiguration(providerCustomConfigurationFilePath);

        return new InitializationContext(logger, _configurationService, customConfiguration);
    }

    private readonly IConfigurationService _configurationService;
    private readonly IProtobufFactory _protobufFactory;
}
