using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Autodesk.WipDm.Client
{
    /// <summary>
    /// Registers one client for both <see cref="IWipDmClient"/> and <see cref="IWipDmPagingClient"/>,
    /// made from the default <see cref="WipDmThreeLeggedOptions"/>.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddWipDmClientThreeLegged(this IServiceCollection services)
        {
            services.AddOptions();
            services.AddSingleton(sp => WipDmClientFactory.Create(sp.GetRequiredService<IOptions<WipDmThreeLeggedOptions>>().Value, sp));
            services.AddSingleton<IWipDmClient>(sp => sp.GetRequiredService<WipDmClient>());
            services.AddSingleton<IWipDmPagingClient>(sp => sp.GetRequiredService<WipDmClient>());
            return services;
        }
    }
}
