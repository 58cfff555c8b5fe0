using System;
using Autodesk.A360.Client.Implementation;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.A360.Client
{
    /// <inheritdoc cref="IA360ClientFactory" />
    /// <summary>
    ///     Client resource instance factory. Registered as <see cref="ServiceLifetime.Singleton" />
    ///     in the services extensions adding method (<see cref="ServiceCollectionExtensions.AddA360" />).
    /// </summary>
    /// <example>
    ///     For configuring a custom built client, see the documentation for
    ///     a wrapper method around this: <see cref="ServiceCollectionExtensions.AddA360ClientCustomBuilt" />
    /// </example>
    public class A360ClientFactory : OAuth2ClientFactoryBase<IA360Client>, IA360ClientFactory
    {
        private readonly IFluentRestClientFactory _fluentRestClientFactory;

        /// <inheritdoc />
        public A360ClientFactory(IServiceProvider services, IFluentRestClientFactory fluentRestClientFactory)
            : base(services,
                   false)
        {
            _fluentRestClientFactory = fluentRestClientFactory;
        }

        /// <inheritdoc />
        public override IA360Client CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
        {
            // Bare clients use the supplied builder and options exactly as given, with none of the
            // retry, circuit breaker or OAuth defaults added.
            return new A360Client(_fluentRestClientFactory.Create(builder, options));
        }
    }
}
