/*
 * Registers the cloud file API services with Microsoft dependency injection in one extension
 * method. Most infrastructure, such as native wrappers, factories, lock checks, settings and
 * CloudFilterApi itself, is registered as singletons shared across the whole container. The
 * engine, callbacks, sync roots, hydration request tracking and lock tracking are scoped, so each
 * DI scope gets its own set. Native access goes through the IKernel32 and INtDll implementations
 * registered here.
 */
using CloudFileApi.ExtensionMethods;
using CloudFileApi.Rules;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Windows;
using Melvitia.VirtualFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.Currency;

namespace CloudFileApi.ExtensionMethods
{
	public static class ServiceCollectionExtensions
	{
		/// <summary>
		/// Adds descriptors with plain Add calls, not TryAdd, so calling this twice duplicates
		/// every registration, and a single-service resolve then returns the last one added.
		/// </summary>
		public static void AddCloudFileApi(this IServiceCollection serviceCollection)
		{
			serviceCollection.AddSingleton<ILongPathHelper, CfapiLongPathHelperImpl>();
			serviceCollection.AddSingleton<IShellNotifyQueue, ShellNotifyQueue>();
			serviceCollection.AddSingleton<IFileSystemUtils, FileSystemUtils>();
			serviceCollection.AddSingleton<IPlaceholderDependencies, PlaceholderDependencies>();
			serviceCollection.AddSingleton<IPlaceholderBuilderFactory, PlaceholderBuilderFactory>();
			// One registration exposes PlaceholderFactory under both the read-write and the
			// read-only factory interfaces.
			serviceCollection.AddSingleton<IPlaceholderFactory, IReadOnlyPlaceholderFactory, PlaceholderFactory>();
			serviceCollection.AddSingleton<IPlaceholderIdentityFactory, PlaceholderIdentityFactory>();
			serviceCollection.AddSingleton<IKernel32, VanaraKernel32>();
			serviceCollection.AddSingleton<INtDll, NativeNtDll>();
			serviceCollection.AddSingleton<ILockCheck, LockCheck>();
			serviceCollection.AddSingleton<ILockProcessFilter, LockProcessFilter>();
			serviceCollection.AddSingleton<ILockPathFilter, NavisworksLockPathFilter>();
			serviceCollection.AddSingleton<ISerialTaskQueueFactory, SerialTaskQueueFactory>();
			// The concrete notifier is registered first so the next line can forward the interface
			// to it, and both resolve to the same singleton instance.
			serviceCollection.AddSingleton<BufferOverflowNotifier>();
			serviceCollection.AddSingleton<IBufferOverflowNotifier>(serviceProvider => serviceProvider.GetRequiredService<BufferOverflowNotifier>());

			// Scoped, so each DI scope creates its own folder monitor factory, separate from those
			// of other scopes.
			serviceCollection.AddScoped<IFolderMonitorFactory, FolderMonitorFactory>();
			serviceCollection.AddSingleton<IFileSystemNotificationFactory, FileSystemNotificationFactory>();
			serviceCollection.AddSingleton<ICloudFilterApiFactory, CloudFilterApiFactory>();
			serviceCollection.AddSingleton<IHydrationManager, HydrationManager>();
			serviceCollection.AddSingleton<IHydrationManagerSettings, HydrationManagerSettings>();
			serviceCollection.AddSingleton<IRemoteToLocalExceptionMapperAddIn, CloudFileApiRemoteToLocalExceptionMapper>();
			serviceCollection.AddScoped<IFileSystemNotificationFiltersFactory, FileSystemNotificationFiltersFactory>();
			serviceCollection.AddScoped<IFileSystemNotificationProcessor, FileSystemNotificationProcessor>();
			serviceCollection.AddScoped<IEngine, Engine>();
			serviceCollection.AddScoped<IRequestInfoFactory, RequestInfoFactory>();
			serviceCollection.AddScoped<IHydrationRequestManager, HydrationRequestManager>();
			// A single registration exposes CloudFilterApiCallbacks both as the callback handler
			// and as the hydration notifier.
			serviceCollection.AddScoped<ICloudFilterApiCallbacks, IFileSystemHydrationNotifier, CloudFilterApiCallbacks>();
			serviceCollection.AddScoped<IVirtualSyncRoots, IVirtualSyncRootsInfo, VirtualSyncRoots>();
			serviceCollection.AddScoped<ILockingRuleProvider, LockingRuleProvider>();
			serviceCollection.AddScoped<ILockTracker, LockTracker>();
			// Registered by concrete type only, so consumers must request
			// ProcessLifecycleLockUpdater itself rather than an interface.
			serviceCollection.AddScoped<ProcessLifecycleLockUpdater>();
			serviceCollection.AddScoped<ICreateOnScopeCreatedDependencies, CreateOnScopeCreatedDependencies>();
			serviceCollection.AddSingleton<ICloudFilterApi, CloudFilterApi>();
			serviceCollection.AddSingleton<ICloudFilterApiIgnoreTriggeredEvents, CloudFilterApiIgnoreTriggeredEvents>();
			serviceCollection.AddSingleton<IScanningSettings, ScanningSettings>();
			serviceCollection.AddSingleton<IStructuredStorageApiChangeFilter, StructuredStorageApiChangeFilter>();
			serviceCollection.AddScoped<IModifiedPlaceholderInSyncClearer, ModifiedPlaceholderInSyncClearer>();
			serviceCollection.AddScoped<IWorkspaceActivityHintDispatcherHelper, WorkspaceActivityHintDispatcherHelper>();
			serviceCollection.AddSingleton<ICloudFilterApiCallbacksSettings, CloudFilterApiCallbacksSettings>();
		}
	}
}
