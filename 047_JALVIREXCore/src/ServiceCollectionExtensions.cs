using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Caching;
using JALVIREX.Core.Configuration;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.FileProperties;
using JALVIREX.Core.FileReferences;
using JALVIREX.SDK.Common;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.Core
{
    /// <summary>Extension methods for registering framework services with an <see cref="IServiceCollection"/></summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds JALVIREX Core framework services to the IServiceCollection.
        /// </summary>
        /// <param name="sc">The <see cref="IServiceCollection"/> to add services to.</param>
        /// <remarks>Framework services are added without any identifying key.  This function will only add the default framework services.</remarks>
        public static void AddCore(this IServiceCollection sc)
        {
            // All services are singletons, so each resolves to one shared instance per service
            // provider; implementations must tolerate concurrent use from every consumer.
            sc.AddSingleton<IConfigurationService, ConfigurationService>();
            sc.AddSingleton<IConfigurationFactory, ConfigurationFactory>();
            sc.AddSingleton<IGetReferencesTokensManager, GetReferencesTokensManager>();
            sc.AddSingleton<IGetReferencesCacheManager, GetReferencesCacheManager>();
            sc.AddSingleton<IGetReferencesHelperFactory, GetReferencesHelperFactory>();
            sc.AddSingleton<IFileReferenceServiceFactory, FileReferenceServiceFactory>();
            sc.AddSingleton<IFilePropertyServiceFactory, FilePropertyServiceFactory>();
            sc.AddSingleton<IGetReferencesResultCache, GetReferencesResultCache>();
            sc.AddSingleton<ICacheInstanceProvider, FrameworkCacheInstanceProvider>();
            sc.AddSingleton<IFrameworkCacheManager, FrameworkCacheManager>();
            sc.AddSingleton<IFrameworkCacheConfigManager, FrameworkCacheConfigManager>();
            // Registering the internal dependencies here is what lets
            // CoreDependenciesStatic.InitializeDependencies resolve them. ICoreDependencies is not
            // added in this method and must be registered elsewhere, or that call fails.
            sc.AddSingleton<ICoreDependenciesInternal, CoreDependenciesInternal>();
            sc.AddSingleton<IOperationProviderProperties, OperationProviderProperties>();
            sc.AddSingleton<IFileOperationProviderTypes, FileOperationProviderTypes>();
            // Calling AddCore twice adds each registration again; resolving a single service then
            // returns the last one added.
            sc.AddSingleton<IFOSCoreFactory, JALVIREXCoreFactory>();
        }
    }
}
