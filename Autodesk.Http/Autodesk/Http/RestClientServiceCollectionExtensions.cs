using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.Http
{
    public static class RestClientServiceCollectionExtensions
    {
        /// <summary>
        /// Registers what every rest client needs: logging, the fluent client factory, the circuit breaker factory and the resumable stream copier.
        /// </summary>
        public static IServiceCollection AddRestClient(this IServiceCollection services)
        {
            services.AddLogging();
            services.TryAddSingleton<IFluentRestClientFactory, FluentRestClientFactory>();
            services.TryAddSingleton<ICircuitBreakerPolicyFactory, CircuitBreakerPolicyFactory>();
            services.TryAddSingleton<IResumableStreamCopier, ResumableStreamCopier>();
            return services;
        }
    }
}
