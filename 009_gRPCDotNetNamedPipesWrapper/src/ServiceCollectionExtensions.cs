/*
 * Registers the named-pipe factory with dependency injection so callers resolve it through its
 * contract interface.
 */
using gRPCDotNetNamedPipes.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace gRPCDotNetNamedPipesWrapper
{
    public static class ServiceCollectionExtensions
    {
        public static void AddGRPCDotNetNamedPipesWrapper(this IServiceCollection sc)
        {
            // A single factory instance is shared by every resolve.
            sc.AddSingleton<IGRPCDotNetNamedPipesFactory, GRPCDotNetNamedPipesFactory>();
        }
    }
}
