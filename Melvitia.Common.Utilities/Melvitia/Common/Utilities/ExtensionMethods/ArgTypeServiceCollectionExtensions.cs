using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.Common.Utilities.ExtensionMethods;

public static class ArgTypeServiceCollectionExtensions
{
    /// <summary>
    /// Registers a singleton whose constructor gets an instance of TArg (the registered one, else
    /// a new one made with its dependencies) besides the services it asks for.
    /// </summary>
    public static IServiceCollection AddSingletonWithArgType<TService, TImplementation, TArg>(this IServiceCollection services)
        where TService : class
        where TImplementation : class, TService
    {
        services.AddSingleton<TService>(sp =>
            ActivatorUtilities.CreateInstance<TImplementation>(sp, ActivatorUtilities.GetServiceOrCreateInstance<TArg>(sp)!));
        return services;
    }

    /// <summary>
    /// As above, with further constructor arguments given as they are.
    /// </summary>
    public static IServiceCollection AddSingletonWithArgType<TService, TImplementation, TArg>(this IServiceCollection services, params object[] arguments)
        where TService : class
        where TImplementation : class, TService
    {
        services.AddSingleton<TService>(sp =>
        {
            var all = new object[arguments.Length + 1];
            arguments.CopyTo(all, 0);
            all[arguments.Length] = ActivatorUtilities.GetServiceOrCreateInstance<TArg>(sp)!;
            return ActivatorUtilities.CreateInstance<TImplementation>(sp, all);
        });
        return services;
    }
}
