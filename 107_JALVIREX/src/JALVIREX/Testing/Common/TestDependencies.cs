/*
 * Builds one shared graph of core service objects in a static constructor. The constructor runs
 * once, at the first access to any property. Objects are created in dependency order so that each
 * constructor receives instances made before it, and some instances are shared: ProviderTypes goes
 * to three consumers, and FrameworkCacheConfigManager to three.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Core;
using JALVIREX.Core.Caching;
using JALVIREX.Core.Configuration;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.FileReferences;
using JALVIREX.Core.gRPC;

namespace JALVIREX.Testing.Common
{
    internal static class TestDependencies
    {
        /// <summary>
        /// These get-only static properties can be assigned only in the static constructor, so the
        /// graph cannot change after it is built.
        /// </summary>
        public static IFileOperationProviderTypes ProviderTypes { get; }
        public static IFileReferenceServiceFactory FileReferenceServiceFactory { get; }
        public static IConfigurationFactory ConfigurationFactory { get; }
        public static IGetReferencesTokensManager GetReferencesTokensManager { get; }
        public static GetReferencesCacheManager GetReferencesCacheManager { get; }
        public static IGetReferencesHelperFactory GetReferencesHelperFactory { get; }
        public static FrameworkCacheConfigManager FrameworkCacheConfigManager { get; }
        public static IFrameworkCacheManager FrameworkCacheManager { get; }
        public static ICacheInstanceProvider CacheInstanceProvider { get; }
        public static GetReferencesResultCache GetReferencesResultCache { get; }
        public static IAddInFactory AddInFactory { get; }
        public static IProtobufFactory ProtobufFactory { get; }
        public static IContractToProtobufFactory ContractToProtobufFactory { get; }
        public static ICoreAddInFactory CoreAddInFactory { get; }

        static TestDependencies()
        {
            // This must come first, because the tokens manager, the cache config manager and the
            // file reference factory all take it.
            ProviderTypes = new FileOperationProviderTypes();

            GetReferencesTokensManager = new GetReferencesTokensManager(ProviderTypes);
            FrameworkCacheConfigManager = new FrameworkCacheConfigManager(ProviderTypes);
            // The result cache needs the config manager. The instance provider wraps the result
            // cache, and FrameworkCacheManager then takes both the config manager and the instance
            // provider.
            GetReferencesResultCache = new GetReferencesResultCache(FrameworkCacheConfigManager);
            CacheInstanceProvider = new FrameworkCacheInstanceProvider(GetReferencesResultCache);
            FrameworkCacheManager = new FrameworkCacheManager(FrameworkCacheConfigManager, CacheInstanceProvider);
            // This needs the tokens manager, the config manager and the cache manager, so it is
            // created after all three.
            GetReferencesCacheManager = new GetReferencesCacheManager(GetReferencesTokensManager, FrameworkCacheConfigManager, FrameworkCacheManager);

            GetReferencesHelperFactory = new GetReferencesHelperFactory(GetReferencesCacheManager);
            // The protobuf factories come before AddInFactory, which takes both of them.
            // CoreAddInFactory wraps AddInFactory.
            ProtobufFactory = new ProtobufFactory();
            ContractToProtobufFactory = new ContractToProtobufFactory(ProtobufFactory);
            AddInFactory = new AddInFactory(ProtobufFactory, ContractToProtobufFactory);
            CoreAddInFactory = new CoreAddInFactory(AddInFactory);
            // This is created last among the factories because it takes the helper factory,
            // ProviderTypes and CoreAddInFactory. If any constructor above throws, every later
            // access to this class throws TypeInitializationException.
            FileReferenceServiceFactory = new FileReferenceServiceFactory(GetReferencesHelperFactory, ProviderTypes, CoreAddInFactory);
            ConfigurationFactory = new ConfigurationFactory(CoreAddInFactory);
        }
    }
}
