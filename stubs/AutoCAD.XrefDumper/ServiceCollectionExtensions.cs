// Stand-in for the dumper client's registration.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace AutoCAD.XrefDumper
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddXrefDumper(this IServiceCollection services)
        {
            services.AddOptions();
            services.TryAddSingleton<IXrefDumper, XrefDumper>();
            return services;
        }
    }
}
