using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Melvitia.Common.Utilities.DependencyInjection;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the implementation as a singleton once, and the interface as that same instance,
    /// so several interfaces of one class share it.
    /// </summary>
    public static IServiceCollection AddSingletonReuseImplementation<TService, TImplementation>(this IServiceCollection services)
        where TService : class
        where TImplementation : class, TService
    {
        services.TryAddSingleton<TImplementation>();
        services.AddSingleton<TService>(sp => sp.GetRequiredService<TImplementation>());
        return services;
    }
}
