/*
 * Registers the provider and its configuration as singletons under the add-in contract interfaces,
 * so every resolution from the container returns the same instance.
 */
using JALVIREX.AddIns.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax
{
    public static class ServiceCollectionExtension
    {
        public static void Add3dsMaxProvider(this IServiceCollection sc)
        {
            sc.AddSingleton<IFileOperationProvider, _3dsMaxProvider>();
            sc.AddSingleton<IFileOperationProviderConfiguration, _3dsMaxProviderConfiguration>();
        }
    }
}
