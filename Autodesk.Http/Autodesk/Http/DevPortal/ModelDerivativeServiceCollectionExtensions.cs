using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.Http.DevPortal
{
    public static class ModelDerivativeServiceCollectionExtensions
    {
        /// <summary>
        /// Registers what the model derivative clients share: the rest client services (fluent client
        /// factory, circuit breaker factory, resumable stream copier, logging).
        /// </summary>
        public static IServiceCollection AddModelDerivative(this IServiceCollection services) => services.AddRestClient();
    }
}
