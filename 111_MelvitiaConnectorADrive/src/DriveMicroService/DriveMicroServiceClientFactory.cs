/*
 * Creates IDriveMicroService instances for the DI wiring in ServiceCollectionExtensions, which
 * registers this factory as a singleton. Each created instance wraps a fluent REST client made
 * from the pipeline builder and options handed in by the base class.
 */
using System;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
namespace Melvitia.Connector.ADrive.DriveMicroService
{
    internal class DriveMicroServiceClientFactory : OAuth2ClientFactoryBase<IDriveMicroService>, IDriveMicroServiceClientFactory
    {
        private readonly IFluentRestClientFactory _fluentRestClientFactory;

        public DriveMicroServiceClientFactory(IServiceProvider serviceProvider, IFluentRestClientFactory fluentRestClientFactory)
            : base(serviceProvider, false)
        {
            _fluentRestClientFactory = fluentRestClientFactory;
        }

        /// <summary>
        /// A new fluent client is built on every call, so each service instance gets its own
        /// client.
        /// </summary>
        public override IDriveMicroService CreateBare(Autodesk.Http.RestClientOptions options, Autodesk.Http.Pipeline.IRestClientPipelineBuilder builder)
        {
            return new DriveMicroService(_fluentRestClientFactory.Create(builder, options));
        }
    }
}
