/*
 * Creates initialization contexts that pair a caller-supplied custom configuration with the logger
 * and configuration service held by this factory.
 */
using JALVIREX.AddIns.Contracts;
using System;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class InitializationContextFactory : IInitializationContextFactory
    {
        public InitializationContextFactory(ILogger logger, IConfigurationService configurationService)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.configurationService = configurationService ?? throw new ArgumentNullException(nameof(configurationService));
        }

        public IInitializationContext CreateInitializationContext(ICustomConfiguration customConfiguration)
        {
            // Each call builds a new record. Only customConfiguration varies between calls, and it
            // is not null-checked, matching the record's nullable parameter.
            return new InitializationContextRecord(logger, customConfiguration, configurationService);
        }

        private readonly ILogger logger;
        private readonly IConfigurationService configurationService;
    }
}
