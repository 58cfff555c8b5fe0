using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Common.Utils
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers one singleton of <typeparamref name="TImplementation"/> that both service types resolve to.
        /// </summary>
        public static IServiceCollection AddSingleton<TService1, TService2, TImplementation>(this IServiceCollection services)
            where TService1 : class
            where TService2 : class
            where TImplementation : class, TService1, TService2
        {
            services.AddSingleton<TImplementation>();
            services.AddSingleton<TService1>(provider => provider.GetRequiredService<TImplementation>());
            services.AddSingleton<TService2>(provider => provider.GetRequiredService<TImplementation>());
            return services;
        }
    }
}
