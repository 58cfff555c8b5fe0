using Autodesk.Derivatives.Client;
using Microsoft.Extensions.Options;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Registers the derivatives client made from the default <see cref="DerivativesThreeLeggedOptions"/>.
    /// </summary>
    public static class DerivativesServiceCollectionExtensions
    {
        public static IServiceCollection AddDerivativesClientThreeLegged(this IServiceCollection services)
        {
            services.AddOptions();
            services.AddSingleton(sp => DerivativesClientFactory.Create(sp.GetRequiredService<IOptions<DerivativesThreeLeggedOptions>>().Value, sp));
            return services;
        }
    }
}
