/*
 * Registers the SDK Common services with a dependency-injection container, so a host needs only
 * one AddSdkCommon call on its service collection.
 */
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// SDK Common service collection factory extensions
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Add SDK Common dependencies
        /// </summary>
        /// <param name="sc">ServiceCollection</param>
        public static void AddSdkCommon(this IServiceCollection sc)
        {
            sc.AddSingleton<ILocalizedResources, LocalizedResources>();
            // The container must also supply ILogging and IFileOperationProviderTypesFactory,
            // which SdkTypesFactory's constructor rejects when null.
            sc.AddSingleton<ISdkTypesFactory, SdkTypesFactory>();
            sc.AddSingleton<IOperationProviderProperties, OperationProviderProperties>();
            // Transient, so each resolution gets a new ProviderPropertyManager, unlike the shared
            // singletons above.
            sc.AddTransient<IProviderPropertyManagerFactory, ProviderPropertyManager>();
            sc.AddTransient<IFileServiceCommon, FileServiceCommon>();
        }
    }
}
