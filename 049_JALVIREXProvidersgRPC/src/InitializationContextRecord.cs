/*
 * Immutable record carrying the logger, an optional custom configuration and the configuration
 * service as an initialization context.
 */
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Providers.gRPC
{
    internal sealed record class InitializationContextRecord(
        ILogger Logger,
        ICustomConfiguration? CustomConfiguration,
        IConfigurationService ConfigurationService) : IInitializationContext;
}
