/*
 * Registers this library's CloudFileApi implementations with the dependency injection container,
 * after first adding the base CloudFileApi services. Singletons get one instance for the
 * container's lifetime. Scoped services get a fresh instance in each scope, and the comments in
 * the method group them by the scope they serve. The calls only add descriptors and resolve
 * nothing, so they must run before the provider is built.
 */
using Autodesk.Extensions;
using CloudFileApi;
using CloudFileApi.ExtensionMethods;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Windows;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.VirtualFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Extension methods associated with setting up dependency injection using <see cref="IServiceCollection"/>.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Associates CloudFileApi implementations with <see cref="IVirtualFileSystemEngine"/>.
        /// </summary>
        /// <param name="serviceCollection">The Dependency Injection service collection to add service implementations to.</param>
        public static void AddVirtualFileSystemCloudFileApi(this IServiceCollection serviceCollection)
        {
            // The global:: prefix is needed because, inside this namespace, a bare CloudFileApi
            // would bind to Melvitia.VirtualFileSystem.CloudFileApi. The call is static because
            // this class has the same name.
            global::CloudFileApi.ExtensionMethods.ServiceCollectionExtensions.AddCloudFileApi(serviceCollection);

            serviceCollection.AddSingleton<IStructuredStorageApiChangeFilterSettings, StructuredStorageApiChangeFilterSettings>();
            // Generic arguments list two service types for a single implementation,
            // ShellCustomPropertyManager.
            serviceCollection.AddSingleton<IReadOnlyCustomPropertyManager, IWriteOnlyCustomPropertyManager, ShellCustomPropertyManager>();
            serviceCollection.AddSingleton<IShellCustomIconManager, ShellCustomIconManager>();
            serviceCollection.AddSingleton<IFolderMonitorController, FolderMonitorController>();
            serviceCollection.AddSingleton<IWorkspaceGatherer, WorkspaceGatherer>();
            serviceCollection.AddSingleton<IRegistrar, IRegistrarInternal, Registrar>();
            serviceCollection.AddSingleton<IStorageProvider, StorageProvider>();
            serviceCollection.AddSingleton<IVirtualFileSystemOperations, VirtualFileSystemOperations>();
            serviceCollection.AddSingleton<IFileSystemItemStatusResolver, PlaceholderStatusResolver>();
            serviceCollection.AddSingleton<IPlaceholderMetadataFactory, PlaceholderMetadataFactory>();
            serviceCollection.AddSingleton<IReadOnlyFileStatusExecutorFactory, ReadOnlyFileStatusExecutorFactory>();

            // External scoped services
            serviceCollection.AddScoped<IImplicitLocker, ImplicitLocker>();
            serviceCollection.AddScoped<IImplicitLockManager, ImplicitLockManager>();
            serviceCollection.AddScoped<IRemoteFileSystemChangeNotifier, RemoteFileSystemNotificationRouterCfapi>();
            // The concrete type is registered on its own as well. With the standard container,
            // resolving it and resolving IRemoteFileSystemChangeNotifier in one scope give two
            // separate instances.
            serviceCollection.AddScoped<RemoteFileSystemNotificationRouterCfapi>();

            // Local scoped services
            serviceCollection.AddScoped<ICloudFileApiServicesRegistar, IEngineSubscriptionRegistration, CloudFileApiServices>();
            serviceCollection.AddScoped<IEngineSettings, EngineSettings>();
            serviceCollection.AddScoped<IEngineProvider, EngineProvider>();
            serviceCollection.AddScoped<IFileSystemDispatch, EngineCallbacks>();
            serviceCollection.AddScoped<IEngineCallbackSettings, EngineCallbackSettings>();
            // This is a singleton even though it sits among scoped services, so every scope shares
            // one SyncRootIconStore.
            serviceCollection.AddSingleton<ISyncRootIconStore, SyncRootIconStore>();
            // SyncRootDisplayInfoMigrator is reachable through ICreateOnScopeCreatedDependencies,
            // the interface it is registered under.
            serviceCollection.AddScoped<ICreateOnScopeCreatedDependencies, SyncRootDisplayInfoMigrator>();

            // CFAPI Drive Scoped Services
            serviceCollection.AddScoped<IMountedDriveScope, MountedDriveCloudFileScope>();
            serviceCollection.AddScoped<ICloudFileApiDriveSettings, CloudFileApiDriveSettings>();
            serviceCollection.AddScoped<CloudFileApiDrive>();
            serviceCollection.AddScoped<ICloudFileConnectivityManager, CloudFileConnectivityManager>();
            // Each scope gets its own scanner, and the container supplies its IKernel32 and
            // ICfapiSyncFilter constructor arguments.
            serviceCollection.AddScoped<IRequiredHydrationsAndDehydrationsWorkspaceScanner, RequiredHydrationsAndDehydrationsWorkspaceScanner>();
            serviceCollection.AddScoped<ILockIconEnforcer, LockIconEnforcer>();
            serviceCollection.AddScoped<ITrackedTimestampComparer, TrackedTimestampComparer>();
            serviceCollection.AddScoped<ITrackedSizeComparer, TrackedSizeComparer>();
            // This is a singleton inside the drive-scoped group, so all drives share one instance.
            serviceCollection.AddSingleton<ILocalNamingStandardManager, LocalNamingStandardManager>();
            serviceCollection.AddScoped<ISyncCompletionRouterCfapiFactory, SyncCompletionRouterCfapiFactory>();
            // These last two are also singletons, shared across every drive scope.
            serviceCollection.AddSingleton<ISyncRootConnection, SyncRootConnection>();
            serviceCollection.AddSingleton<ISyncCheckerWithTempSyncRootFactory, SyncCheckerWithTempSyncRootFactory>();
        }
    }
}
