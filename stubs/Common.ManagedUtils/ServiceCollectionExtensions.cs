// Stand-in for Common.ManagedUtils' registration. The stand-in library keeps no services of its own
// (its property records are created directly), so there is nothing to add to the collection.
using Microsoft.Extensions.DependencyInjection;

namespace Common.ManagedUtils
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddCommonManagedUtils(this IServiceCollection sc) => sc;
    }
}
