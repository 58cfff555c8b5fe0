using Melvitia.AddIns.Host.Maf.Utilities;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.AddIns.Host.Maf
{
    /// <summary>
    /// Extension methods for registering dependencies defined in the <see cref="Melvitia.AddIns.Host.Maf"/>
    /// assembly with an <see cref="IServiceCollection"/>.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds Melvitia.AddIns.Host.Maf types to the specified <see cref="IServiceCollection"/>.
        /// </summary>
        /// <param name="services">Service collection.</param>
        /// <returns>The same service collection.</returns>
        public static IServiceCollection AddMelvitiaAddInsHostMaf(this IServiceCollection services)
        {
            // All four services are singletons, so every consumer shares one factory, one utils
            // instance and one startup probe.
            Autodesk.Extensions.Check.IsNotNull(services, nameof(services));

            services.AddSingleton<IAddInFactory, AddInFactory>();
            services.AddSingleton<IAddInUtils, AddInUtils>();
            services.AddSingleton<IAddInProcessStartupProbe, AddInProcessStartupProbe>();
            services.AddSingleton<IDataSourceConnectorLoaderFactory, DataSourceConnectorLoaderFactory>();
            return services;
        }
    }
}
