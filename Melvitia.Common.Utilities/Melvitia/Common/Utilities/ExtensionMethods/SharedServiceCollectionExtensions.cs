using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Melvitia.Common.Utilities.ExtensionMethods;

/// <summary>Registrations of one implementation under several service types, all resolving to one instance.</summary>
public static class SharedServiceCollectionExtensions
{
    /// <summary>
    /// Registers one singleton of TImplementation under each service type; all of them resolve to
    /// the same instance.
    /// </summary>
    public static IServiceCollection AddSingleton<TService1, TService2, TImplementation>(this IServiceCollection services)
        where TService1 : class where TService2 : class
        where TImplementation : class, TService1, TService2
        => services.AddShared<TImplementation>(ServiceLifetime.Singleton, typeof(TService1), typeof(TService2));

    public static IServiceCollection AddSingleton<TService1, TService2, TService3, TImplementation>(this IServiceCollection services)
        where TService1 : class where TService2 : class where TService3 : class
        where TImplementation : class, TService1, TService2, TService3
        => services.AddShared<TImplementation>(ServiceLifetime.Singleton, typeof(TService1), typeof(TService2), typeof(TService3));

    public static IServiceCollection AddSingleton<TService1, TService2, TService3, TService4, TService5, TImplementation>(this IServiceCollection services)
        where TService1 : class where TService2 : class where TService3 : class where TService4 : class where TService5 : class
        where TImplementation : class, TService1, TService2, TService3, TService4, TService5
        => services.AddShared<TImplementation>(ServiceLifetime.Singleton, typeof(TService1), typeof(TService2), typeof(TService3), typeof(TService4), typeof(TService5));

    /// <summary>
    /// Registers one scoped TImplementation under each service type; within a scope all of them
    /// resolve to the same instance.
    /// </summary>
    public static IServiceCollection AddScoped<TService1, TService2, TImplementation>(this IServiceCollection services)
        where TService1 : class where TService2 : class
        where TImplementation : class, TService1, TService2
        => services.AddShared<TImplementation>(ServiceLifetime.Scoped, typeof(TService1), typeof(TService2));

    public static IServiceCollection AddScoped<TService1, TService2, TService3, TService4, TImplementation>(this IServiceCollection services)
        where TService1 : class where TService2 : class where TService3 : class where TService4 : class
        where TImplementation : class, TService1, TService2, TService3, TService4
        => services.AddShared<TImplementation>(ServiceLifetime.Scoped, typeof(TService1), typeof(TService2), typeof(TService3), typeof(TService4));

    private static IServiceCollection AddShared<TImplementation>(this IServiceCollection services, ServiceLifetime lifetime, params System.Type[] serviceTypes)
        where TImplementation : class
    {
        services.TryAdd(new ServiceDescriptor(typeof(TImplementation), typeof(TImplementation), lifetime));
        foreach (var serviceType in serviceTypes)
        {
            services.Add(new ServiceDescriptor(serviceType, sp => sp.GetRequiredService<TImplementation>(), lifetime));
        }

        return services;
    }
}
