/*
 * Registers the core sync services with Microsoft.Extensions.DependencyInjection, splitting them
 * between singletons shared by the whole container and scoped services, several of which take
 * per-scope values from the scope's IVirtualFileSystemConfiguration or IRemoteFileSystemSettings.
 * AddCore and AddCoreOptions fill an IServiceCollection before the provider is built, and
 * CreateScopedStartupDependencies then runs on a scope's provider to force construction of the
 * scoped startup dependencies. Factory methods read a drive type from the current scope, pick the
 * matching object, and pass it to ActivatorUtilities, so the rest of the constructor arguments
 * come from that same scope. Two public generic helpers let other code attach drive-type-specific
 * singletons and a selector whose Select takes a drive type.
 */
using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.DependencyInjection;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.ActivityLogger;
using Melvitia.Core.AttentionIncidentManager;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.Contracts;
using Melvitia.Core.Coordination;
using Melvitia.Core.Drive;
using Melvitia.Core.Drive.Menus;
using Melvitia.Core.Drive.Menus.Analytics;
using Melvitia.Core.Exceptions;
using Melvitia.Core.Filter;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.JobErrorManager;
using Melvitia.Core.JobErrorManager.Persistence;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.JobHistorian.Persistence;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Migrations;
using Melvitia.Core.Migrations.BulkChanges;
using Melvitia.Core.Migrations.CWMigration;
using Melvitia.Core.Migrations.CWMigration.Analytics;
using Melvitia.Core.OnlineOnlyFiles;
using Melvitia.Core.Permissions;
using Melvitia.Core.Permissions.Persistence;
using Melvitia.Core.Permissions.Tree;
using Melvitia.Core.ProjectManager;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.SubscriptionManager.Analytics;
using Melvitia.Core.SyncScheduler;
using Melvitia.Core.Troubleshooting;
using Melvitia.Core.Troubleshooting.CloudUpdates;
using Melvitia.Core.Troubleshooting.CloudUpdates.Reporting;
using Melvitia.Core.Troubleshooting.LocalScan;
using Melvitia.Core.Troubleshooting.LocalScan.Reporting;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.Permissions;
using Melvitia.RemoteFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;
using SyncEngine;
using SyncEngine.Model;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Core
{
    /// <summary>
    /// Holds only static extension methods and carries no state of its own, so every registration
    /// lives in the IServiceCollection passed in. The standard AddSingleton and AddScoped calls
    /// append rather than replace, so calling AddCore twice would duplicate each of those
    /// registrations, and enumerable consumers would see every entry twice.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Order matters wherever one service type has several registrations: IEnumerable&lt;T&gt;
        /// yields them in the order they are added here, and a request for a single T gets the last
        /// one. Lifetimes matter too: a singleton that took a scoped service in its constructor
        /// would keep the first scope's instance, and the default provider rejects that when scope
        /// validation is on.
        /// </summary>
        public static void AddCore(this IServiceCollection serviceCollection)
        {
            // Scoped, so each scope has its own initializer, and the
            // IVirtualFileSystemConfiguration registered on the next line is read from that
            // scope's instance.
            serviceCollection.AddScoped<VirtualFileSystemConfigurationInitializer>();
            // The generic type is inferred from GetVirtualFileSystemConfiguration's return type,
            // so this registers IVirtualFileSystemConfiguration, and changing that method's return
            // type changes the registered service. The factory runs once per scope and the result
            // is cached for that scope's lifetime.
            serviceCollection.AddScoped(GetVirtualFileSystemConfiguration);
            serviceCollection.AddSingleton<IEntitledDriveTypes, EntitledDriveTypes>();
            serviceCollection.AddSingleton<IMountedDriveLightup, MountedDriveLightup>();
            serviceCollection.AddSingleton<ISignInWorkflowGate, SignInWorkflowGate>();
            serviceCollection.AddSingleton<ISessionAuthenticationTracker, SessionAuthenticationTracker>();
            // VirtualFileSystemMounter is the implementation named for all five listed interfaces
            // and is a singleton, so it is not tied to any single scope.
            serviceCollection.AddSingleton<IVirtualFileSystemMounter, IReadOnlyVirtualFileSystemMounter, IDriveSelector, IDriveSettingsProvider, IVirtualFileSystemLocator, VirtualFileSystemMounter>();

            serviceCollection.AddSingleton<ISyncFilter, SyncFilter>();
            serviceCollection.AddSingleton<IFilenameSyncFilter, FilenameSyncFilter>();

            // ExtensionFilter is registered under its own class first, and the next line names it
            // together with IFileNameFilter, before RegisterFilenameFilters appends its own
            // IFileNameFilter instances.
            serviceCollection.AddSingleton<ExtensionFilter>();
            serviceCollection.AddSingletonReuseImplementation<IFileNameFilter, ExtensionFilter>();

            // Appends the CreateFilenameFilters instances after the entry on the line above, so
            // when IFileNameFilter is enumerated they come after it, in their yield order.
            RegisterFilenameFilters(serviceCollection);

            serviceCollection.AddSingleton<IScanningPathIgnoreFilter, ScanningPathIgnoreFilter>();

            // Scoped, so MountedDrive lives per scope, unlike the singleton mounter above.
            serviceCollection.AddScoped<IMountedDrive, IReadOnlyMountedDrive, MountedDrive>();

            // Registers IDriveSettings, inferred from the factory's return type. DriveSettings is
            // built fresh in each scope and receives the additional property settings chosen for
            // that scope's drive type.
            serviceCollection.AddScoped(CreateDriveSettingsForScope);

            serviceCollection.AddScoped<IMenuFacilitator, IMenuFacilitatorReporter, MenuFacilitator>();

            serviceCollection.AddScoped<IDropMenuFacilitator, DropMenuFacilitator>();

            serviceCollection.AddScoped<ITroubleshootingMenuFacilitatorSettings, TroubleshootingMenuFacilitatorSettings>();

            serviceCollection.AddScoped<IProcessViewableSettings, ProcessViewableSettings>();
            // IPartialMenuFacilitator gets several implementations from here down to
            // UploadReferencesMenuFacilitator. IEnumerable<IPartialMenuFacilitator> resolved in a
            // scope yields them in this registration order, starting with
            // ProcessViewableMenuFacilitator.
            serviceCollection.AddScoped<IPartialMenuFacilitator, ProcessViewableMenuFacilitator>();

            serviceCollection.AddScoped<IPartialMenuFacilitator, ViewOnlineMenuFacilitator>();
            serviceCollection.AddScoped<IPartialMenuFacilitator, CopyWebLinkMenuFacilitator>();
            serviceCollection.AddScoped<IPartialMenuFacilitator, LockUnlockMenuFacilitator>();
            serviceCollection.AddScoped<IPartialMenuFacilitator, TroubleshootingMenuFacilitator>();

            serviceCollection.AddScoped<IPartialMenuFacilitator, DataPanelMenuFacilitator>();
            serviceCollection.AddScoped<IPartialMenuFacilitator, NamingValidatorMenuFacilitator>();

            serviceCollection.AddScoped<IUploadReferencesMenuFacilitator, IPartialMenuFacilitator, UploadReferencesMenuFacilitator>();
            // Registered under its concrete class only, as MenuFacilitatorAnalytics is below, so
            // it is resolved by class name and not through an interface.
            serviceCollection.AddScoped<UploadReferencesForDropMenuAnalytics>();
            // UploadReferencesForDropMenuFacilitator is the only registration that names
            // IPartialDropMenuFacilitator in AddCore.
            serviceCollection.AddScoped<IUploadReferencesForDropMenu, IPartialDropMenuFacilitator, UploadReferencesForDropMenuFacilitator>();
            serviceCollection.AddScoped<MenuFacilitatorAnalytics>();

            serviceCollection.AddScoped<IMigrationsManager, MigrationsManager>();
            // NamingStandardsMigrator is the only ISubscriptionsMigrator registered in AddCore.
            serviceCollection.AddScoped<ISubscriptionsMigrator, NamingStandardsMigrator>();

            serviceCollection.AddScoped<ICWSubscriptionWriter, CWSubscriptionWriter>();
            serviceCollection.AddSingleton<ILegacyMigrationRepository, LegacyMigrationRepository>();
            serviceCollection.AddScoped<ICWMigrator, CWMigrator>();
            serviceCollection.AddSingleton<ICWMigrationStatusResetter, CWMigrationStatusResetter>();

            serviceCollection.AddSingleton<ISyncManipulatorFactory, SyncManipulatorFactory>();
            // Written with the SyncEngine namespace prefix, which keeps the name unambiguous if
            // another imported namespace declares a type with the same name. ISyncStoreStateCache
            // below uses the same form.
            serviceCollection.AddSingleton<SyncEngine.ISyncOperations, SyncEngine.SyncOperations>();
            serviceCollection.AddSingleton<ISyncObjectFactory, SyncObjectFactory>();
            serviceCollection.AddSingleton<ISyncOperationLevelerFactory, SyncOperationLevelerFactory>();
            serviceCollection.AddSingleton<ISyncStoreAccessFactory, SyncStoreAccessFactory>();
            // SyncManager is scoped and named for four interfaces, including
            // IVirtualFileSystemDispatcher, while IAllSyncManagerEvents below is a singleton. A
            // singleton cannot safely take this scoped manager in its constructor.
            serviceCollection.AddScoped<ISyncManager, ISyncManagerEvents, IVirtualFileSystemDispatcher, ISyncManagerTriggers, SyncManager>();
            serviceCollection.AddScoped<SyncManagerSystemStatusWatcher>();
            serviceCollection.AddScoped<IRemoteToLocalWorkspaceChangeApplier, IRemoteToLocalWorkspaceChanges, RemoteToLocalWorkspaceChangeApplier>();
            serviceCollection.AddScoped<ScopedRemoteToLocalWorkspaceChangesWatcher>();
            serviceCollection.AddScoped<ScopedSyncManagerEventsWatcher>();
            // Unlike the scoped watchers above, this singleton is shared by every scope.
            serviceCollection.AddSingleton<IAllRemoteToLocalWorkspaceChanges, IAllRemoteToLocalWorkspaceChangesPublisher, AllRemoteToLocalWorkspaceChanges>();
            serviceCollection.AddSingleton<IAllSyncManagerEvents, IAllSyncManagerEventsPublisher, AllSyncManagerEvents>();
            serviceCollection.AddSingleton<IScanningDiffRecordFilter, ScanningDiffRecordFilter>();
            serviceCollection.AddSingleton<IScanningDiffRecordFilterOptions, ScanningDiffRecordFilterOptions>();

            serviceCollection.AddSingleton<IScannedProjectCache, ScannedProjectCache>();
            serviceCollection.AddSingleton<ISyncManagerInitialSyncRunningCache, ISyncManagerRemoteUpdateNotifier, InitialSyncRunningCache>();

            serviceCollection.AddSingleton<IFileSystemItemSyncedEventManager, FileSystemItemSyncedEventManager>();

            serviceCollection.AddSingleton<IRemoteToLocalCache, RemoteToLocalCache>();

            // Scoped, so the DriveType that GetRemoteFileSystemForScope reads comes from the
            // current scope's settings.
            serviceCollection.AddScoped<IRemoteFileSystemSettings, RemoteFileSystemSettings>();
            serviceCollection.AddScoped<ISyncManagerSettings, SyncManagerSettings>();

            serviceCollection.AddSingleton<ISubscriptionManagerStorage, SubscriptionManagerStorage>();
            serviceCollection.AddSingleton<ISubscriptionManagerStorageOptions, SubscriptionManagerStorageOptions>();

            serviceCollection.AddSingleton<ISubscriptionManagerCWStorageOptions, SubscriptionManagerCWStorageOptions>();
            serviceCollection.AddSingleton<ISubscriptionCWDatabase, SubscriptionCWDatabase>();
            serviceCollection.AddSingleton<ISubscriptionManagerCWStorage, SubscriptionManagerCWStorage>();
            serviceCollection.AddSingleton<ISubscriptionManagerCWLockedStorage, SubscriptionManagerCWLockedStorage>();

            serviceCollection.AddSingleton<IFormaProjectIdMappingStorage, FormaProjectIdMappingStorage>();

            serviceCollection.AddSingleton<ISubscriptionManagerLockedStorage, SubscriptionManagerLockedStorage>();

            serviceCollection.AddSingleton<ISubscriptionFactory, SubscriptionFactory>();

            serviceCollection.AddSingleton<IProgramDataProjectSubscriptionListReader, ProgramDataProjectSubscriptionListReader>();

            serviceCollection.AddSingleton<ILocalAppDataProjectSubscriptionListConsumer, LocalAppDataProjectSubscriptionListConsumer>();
            serviceCollection.AddSingleton<LocalAppDataProjectSubscriptionListExporter>();

            // Namespace-qualified because inside Melvitia.Core the bare name SubscriptionManager
            // binds to the Melvitia.Core.SubscriptionManager namespace, not the class.
            // AttentionManager, JobProcessor, JobHistorian, JobErrorManager and SyncScheduler
            // below are written the same way for the same reason.
            serviceCollection
                .AddSingleton<IAutomationSubscriptionManager, ISubscriptionManager, IReadOnlySubscriptionManager, SubscriptionManager.SubscriptionManager>();

            // Any constructor that asks for IEqualityComparer<ISubscription> gets
            // SubscriptionEqualityComparer, so sets or dictionaries built with it compare
            // subscriptions by that class's rules.
            serviceCollection.AddSingleton<IEqualityComparer<ISubscription>, SubscriptionEqualityComparer>();

            serviceCollection.AddSingleton<ISubscriptionModifier, SubscriptionModifier>();

            serviceCollection.AddSingleton<SyncEngine.ISyncStoreStateCache, SyncEngine.SyncStoreStateCache>();
            serviceCollection.AddSingleton<ISyncTreeModelFactory, SyncTreeModelFactory>();

            // The store factory is scoped, while the operations factory next to it and the LiteDb
            // and RocksDb operations below are singletons.
            serviceCollection.AddScoped<ISyncStoreFactory, SyncStoreFactory>();
            serviceCollection.AddSingleton<ISyncStoreOperationsFactory, SyncStoreOperationsFactory>();

            // Registered under their concrete classes only, so they are resolved by class name
            // rather than through an interface.
            serviceCollection.AddSingleton<LiteDbStoreFactoryOperations>();
            serviceCollection.AddSingleton<RocksDbStoreFactoryOperations>();

            serviceCollection.AddSingleton<IRocksDbStoreAnalyticsRecorder, RocksDbStoreAnalyticsRecorder>();

            serviceCollection.AddSingleton<IMigrationVersionChecker, MigrationVersionChecker>();
            serviceCollection.AddSingleton<ISyncStoreMigrator, SyncStoreMigrator>();

            serviceCollection.AddSingleton<IBulkChangesMigratorSettings, BulkChangesMigratorSettings>();
            serviceCollection.AddSingleton<IBulkChangesMigrator, BulkChangesMigrator>();
            serviceCollection.AddSingleton<IBulkChangesMigratorState, BulkChangesMigratorState>();
            serviceCollection.AddSingleton<IBulkChangesMigratorScanner, BulkChangesMigratorScanner>();
            serviceCollection.AddSingleton<IBulkChangesMigratorArchiver, BulkChangesMigratorArchiver>();

            serviceCollection.AddSingleton<ISubscriptionSyncTracker, SubscriptionSyncTracker>();

            serviceCollection.AddScoped<IPropertyCacheFactory, PropertyCacheFactory>();
            serviceCollection.AddScoped<IBackreferenceCacheFactory, BackreferenceCacheFactory>();

            // Scoped, so each scope gets its own ImplicitLockStoreLiteDb.
            serviceCollection.AddScoped<IImplicitLockStore, ImplicitLockStoreLiteDb>();

            serviceCollection.AddScoped<ISubscriptionInfoFactory, SubscriptionInfoFactory>();

            serviceCollection.AddSingleton<IPermissionsStorageFactory, PermissionsStorageFactory>();
            serviceCollection.AddSingleton<IPermissionsManager, PermissionsManager>();
            serviceCollection.AddSingleton<IRemotePermissionsConsumerFactory, RemotePermissionsConsumerFactory>();
            serviceCollection.AddSingleton<IPermissionTreeBuilder, PermissionTreeBuilder>();
            serviceCollection.AddSingleton<IPermissionEvaluator, IFilePermissionQuery, PermissionEvaluator>();
            serviceCollection.AddSingleton<IPermissionTreePrimer, PermissionTreePrimer>();
            serviceCollection.AddSingleton<IPermissionsChangedTracker, PermissionsChangedTracker>();
            serviceCollection.AddSingleton<IPermissionsRecoveryNotifier, PermissionsRecoveryNotifier>();
            serviceCollection.AddSingleton<IFileAttributeSetter, FileAttributeSetter>();
            // IPostFullSyncHandler and IPostUnsubscribeHandler each have exactly one registration
            // in AddCore, and both are permissions handlers.
            serviceCollection.AddSingleton<IPostFullSyncHandler, PermissionsSyncHandler>();
            serviceCollection.AddSingleton<IPostUnsubscribeHandler, PermissionsCleanupHandler>();

            serviceCollection.AddScoped<IPermissionsJobFactory, PermissionsJobFactory>();
            serviceCollection.AddSingleton<IUndoBatchHandlerFactory, UndoBatchHandlerFactory>();

            // These three IJobProcessorControllerParticipant registrations are joined by
            // DeleteConfirmationManager further down, which lists that interface among its service
            // types. Enumeration follows registration order.
            serviceCollection.AddSingleton<IJobProcessorControllerParticipant, AuthenticatorJobProcessorControllerParticipant>();
            serviceCollection.AddSingleton<IJobProcessorControllerParticipant, SyncStatusJobProcessorControllerParticipant>();
            serviceCollection.AddSingleton<IJobProcessorControllerParticipant, StartupPermissionsGateParticipant>();

            serviceCollection.AddSingleton<ISystemStatusEvents, ISystemStatusSender, SystemStatusNotifier>();
            serviceCollection.AddSingleton<IRemoteFileSystemProjectsAndHubsFactory, RemoteFileSystemProjectsAndHubsFactory>();

            serviceCollection.AddSingleton<ISubscriber, Subscriber>();
            // DeleteConfirmationManager is named both as an attention source and as a job
            // processor controller participant, next to the participants registered above.
            serviceCollection.AddSingleton<IAttentionSource, IJobProcessorControllerParticipant, DeleteConfirmationManager>();
            serviceCollection.AddSingleton<IDeleteConfirmationJobFilterProvider, DeleteConfirmationJobFilterProvider>();
            serviceCollection.AddSingleton<IAttentionManager, AttentionManager.AttentionManager>();
            serviceCollection.AddSingleton<IJobProcessorController, JobProcessorController>();
            serviceCollection.AddSingleton<IJobProcessorSettings, JobProcessorSettings>();
            serviceCollection.AddSingleton<IJobSorter, JobSorter>();
            serviceCollection.AddSingleton<IJobProcessorReadonly, IJobProcessor, JobProcessor.JobProcessor>();

            serviceCollection.AddSingleton<IJobHistorianStorage, JobHistorianStorage>();
            serviceCollection.AddSingleton<IJobHistorian, JobHistorian.JobHistorian>();

            serviceCollection.AddSingleton<IJobErrorManagerStorage, JobErrorManagerStorage>();
            serviceCollection.AddSingleton<IJobErrorManager, JobErrorManager.JobErrorManager>();

            serviceCollection.AddSingleton<JobProcessorAnalytics>();

            serviceCollection.AddSingleton<IUpdateFileJobOptimizerFactory, UpdateFileJobOptimizerFactory>();

            // CreateOnStartupDependencies is one of five plain ICreateOnStartupDependencies
            // registrations; the four analytics classes further down are the others. Resolving
            // IEnumerable<ICreateOnStartupDependencies> therefore constructs all five singletons.
            serviceCollection.AddSingleton<ICreateOnStartupDependencies, CreateOnStartupDependencies>();

            serviceCollection.AddSingleton<IDeleteConfirmationAnalyticsRecorder, DeleteConfirmationAnalyticsRecorder>();

            serviceCollection.AddSingleton<IIOExceptionClassifier, IOExceptionHResultClassifier>();

            serviceCollection.AddSingleton<ILocalActivityTracker, LocalActivityTracker>();

            serviceCollection.AddSingleton<IAuthActivityLogger, AuthActivityLogger>();

            serviceCollection.AddSingleton<RemoteSyncActivityLogger>();
            serviceCollection.AddSingleton<ISubscriptionActivityLogger, SubscriptionActivityLogger>();
            serviceCollection.AddSingleton<LocalSyncActivityLogger>();

            serviceCollection.AddSingleton<ISyncSchedulerAnalyticsRecorder, SyncSchedulerAnalyticsRecorder>();

            serviceCollection.AddSingleton<ISyncSchedulerSettings, SyncSchedulerSettings>();
            serviceCollection.AddSingleton<ISyncScheduler, ISyncSchedulerActivityTracker, SyncScheduler.SyncScheduler>();

            // Scan and cloud-updates sources are both named as ITroubleshootingSource, each
            // alongside its own reporter interface.
            serviceCollection.AddSingleton<IScanTroubleshootingReporter, ITroubleshootingSource, ScanTroubleshootingSource>();
            serviceCollection.AddSingleton<ICloudUpdatesTroubleshootingReporter, ITroubleshootingSource, CloudUpdatesTroubleshootingSource>();
            serviceCollection.AddSingleton<ScanTroubleshootingEventLogging>();
            serviceCollection.AddSingleton<ScanTroubleshootingAnalyticsReporter>();
            serviceCollection.AddSingleton<CloudUpdatesTroubleshootingEventLogging>();
            serviceCollection.AddSingleton<CloudUpdatesTroubleshootingAnalyticsReporter>();

            // Subscription Manager Analytics
            serviceCollection.AddSingleton<ISubscriptionManagerAnalyticsSesionIdProvider, SubscriptionManagerAnalyticsSesionIdProvider>();
            // These analytics classes are registered only as ICreateOnStartupDependencies, not
            // under their own types, so in AddCore the only way to reach them is by enumerating
            // that interface.
            serviceCollection.AddSingleton<ICreateOnStartupDependencies, SubscriptionManagerEventAnalytics>();
            serviceCollection.AddSingleton<ICreateOnStartupDependencies, CWMigrationAnalyticsRecorder>();
            // Scoped and registered only under its concrete class, unlike the startup analytics
            // singletons around it.
            serviceCollection.AddScoped<SubscriptionManagerStartupAnalytics>();
            serviceCollection.AddSingleton<ICreateOnStartupDependencies, BulkChangesMigrationAnalytics>();
            serviceCollection.AddSingleton<ICreateOnStartupDependencies, DatabaseMigrationAnalytics>();

            serviceCollection.AddSingleton<IInsufficientDiskSpaceReporter, InsufficientDiskSpaceReporter>();

            serviceCollection.AddSingleton<RemoteSyncPermissionsHandler>();

            serviceCollection.AddSingleton<IWorkspaceActivityHintDispatcher, WorkspaceActivityHintDispatcher>();
            serviceCollection.AddSingleton<BufferOverflowRecoveryHandler>();

            serviceCollection.AddSingleton<IPathsRequiringScanTracker, PathsRequiringScanTracker>();

            serviceCollection.AddScoped<IScanProjectWorkspaceJobFactory, ScanProjectWorkspaceJobFactory>();
            serviceCollection.AddScoped<StartupScanSettledNotifier>();
            // Both interfaces forward to the scoped StartupScanSettledNotifier, so within one
            // scope the events side and the sender side are the same object. Separate
            // AddScoped<Interface, Implementation> calls would give each interface its own
            // instance.
            serviceCollection.AddScoped<IStartupScanSettledEvents>(sp => sp.GetRequiredService<StartupScanSettledNotifier>());
            serviceCollection.AddScoped<IStartupScanSettledSender>(sp => sp.GetRequiredService<StartupScanSettledNotifier>());
            // The same forwarding pattern for a singleton: one StartupScanWorkflowMonitor for the
            // whole container, reached through its class and both interfaces.
            serviceCollection.AddSingleton<StartupScanWorkflowMonitor>();
            serviceCollection.AddSingleton<IStartupScanWorkflowMonitor>(sp => sp.GetRequiredService<StartupScanWorkflowMonitor>());
            serviceCollection.AddSingleton<IStartupScanWorkflowHold>(sp => sp.GetRequiredService<StartupScanWorkflowMonitor>());
            // Sync, scan and permissions refreshers are added in this order, and that is the order
            // in which IEnumerable<IJobRefresher> yields them within a scope.
            serviceCollection.AddScoped<IJobRefresher, SyncJobRefresher>();
            serviceCollection.AddScoped<IJobRefresher, ScanJobRefresher>();
            serviceCollection.AddScoped<IJobRefresher, IPermissionsJobRefresher, PermissionsJobRefresher>();
            serviceCollection.AddScoped<PermissionsJobRefresherAnalytics>();
            // Registers IJobFactory, inferred from CreateScopedJobFactory's return type. Each
            // scope builds its own JobFactory bound to that scope's remote file system.
            serviceCollection.AddScoped(CreateScopedJobFactory);
            serviceCollection.AddScoped<IVirtualFileSystemComparer, WorkspaceScanner>();
            serviceCollection.AddSingleton<IWorkspaceScannerDuplicateHandler, WorkspaceScannerDuplicateHandler>();
            serviceCollection.AddSingleton<IWorkspaceScannerDuplicateArchiver, WorkspaceScannerDuplicateArchiver>();
            serviceCollection.AddSingleton<IWorkspaceScannerDuplicatePlaceholderChecker, WorkspaceScannerDuplicatePlaceholderChecker>();
            serviceCollection.AddSingleton<IWorkspaceScanExceptionMapper, WorkspaceScanExceptionMapper>();
            serviceCollection.AddSingleton<IWorkspaceScannerSettings, WorkspaceScannerSettings>();
            serviceCollection.AddSingleton<WorkspaceActivityScanRestarter>();
            serviceCollection.AddScoped<IWorkplaceActivityImplicitLockingSettings, WorkplaceActivityImplicitLockingSettings>();
            serviceCollection.AddScoped<WorkspaceActivityImplicitLocking>();
            serviceCollection.AddScoped<IWorkspaceActivityImplicitLockingIconEnforcer, WorkspaceActivityImplicitLockingIconEnforcer>();
            serviceCollection.AddSingleton<IWorkspaceActivityIgnoreCache, WorkspaceActivityIgnoreCache>();
            serviceCollection.AddSingleton<IWorkspaceActivityIgnoreCacheOptions, WorkspaceActivityIgnoreCacheOptions>();
            serviceCollection.AddSingleton<IWorkspaceScannerAnalyticsSettings, WorkspaceScannerAnalyticsSettings>();
            serviceCollection.AddSingleton<IWorkspaceScannerAnalyticsRecorder, WorkspaceScannerAnalyticsRecorder>();

            // Adds FailedJobsAttentionSource as an IAttentionSource next to
            // DeleteConfirmationManager.
            serviceCollection.AddSingleton<IAttentionSource, FailedJobsAttentionSource>();

            serviceCollection.AddSingleton<ISubscriptionToProjectMapper, SubscriptionToProjectMapper>();
            serviceCollection.AddSingleton<ICommonWorkspaceCache, CommonWorkspaceCache>();

            serviceCollection.AddSingleton<IModalActivityReader, IModalActivityWriter, ModalActivityBlocker>();
            serviceCollection.AddSingleton<IRemoteToLocalExceptionMapperAddIn, CoreRemoteToLocalExceptionMapper>();
            serviceCollection.AddSingleton<IRemoteToLocalExceptionMapper, RemoteToLocalExceptionMapper>();

            serviceCollection.AddSingleton<IFileSystemIdFactory, FileSystemIdFactory>();
            serviceCollection.AddSingleton<IFileSystemIdMethods, FileSystemIdMethods>();

            // Scoped, so each scope has its own timer.
            serviceCollection.AddScoped<ISettleDownTimer, SettleDownTimer>();

            serviceCollection.AddSingleton<IPathsRequiringScanningTrackerToSyncManagerMediatorSettings, PathsRequiringScanningTrackerToSyncManagerMediatorSettings>();
            // The mediators here are registered under their classes only, so each is built only
            // when something resolves it by class name.
            serviceCollection.AddScoped<PathsRequiringScanningTrackerToSyncManagerMediator>();

            serviceCollection.AddScoped<PermissionsChangedToSyncManagerMediator>();

            serviceCollection.AddSingleton<IAttributeChangeDiffCalculator, AttributeChangeDiffCalculator>();
            serviceCollection.AddSingleton<INamingStandardChangedNotifier, NamingStandardChangedNotifier>();

            // Drive Types via DI
            serviceCollection.AddSingleton<AllDriveTypesProvider>();
            // Forwards IDriveTypesProvider to the AllDriveTypesProvider singleton so both names
            // share one instance. DriveTypes2Provider is registered only under its own class.
            serviceCollection.AddSingleton<IDriveTypesProvider>(sp => sp.GetRequiredService<AllDriveTypesProvider>());
            serviceCollection.AddSingleton<DriveTypes2Provider>();

            // The only ICreateOnScopeCreatedDependencies registration in AddCore.
            // CreateScopedStartupDependencies resolves it to force its construction in each scope.
            serviceCollection.AddScoped<ICreateOnScopeCreatedDependencies, CreateOnScopeCreatedDependencies>();
            RegisterOnlineOnlyFileServices(serviceCollection);
        }

        /// <summary>
        /// Only calls AddOptions, which registers the options services and returns an
        /// OptionsBuilder that is discarded here. No values are bound, so IOptions&lt;T&gt;.Value
        /// is a default-constructed instance unless Configure or Bind calls are added.
        /// </summary>
        public static void AddCoreOptions(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddOptions<BackreferenceCacheFactoryOptions>();
            serviceCollection.AddOptions<PropertyCacheOptions>();
            serviceCollection.AddOptions<SyncStoreFactoryOptions>();
            serviceCollection.AddOptions<JobErrorManagerStorageOptions>();
            serviceCollection.AddOptions<PermissionsStorageFactoryOptions>();
            serviceCollection.AddOptions<ImplicitLockStoreOptions>();
        }

        /// <summary>
        /// Call this on a scope's provider, not the root. ICreateOnScopeCreatedDependencies is
        /// scoped, so resolving it from the root either throws under scope validation or ties it to
        /// the root's lifetime. The default provider materializes IEnumerable&lt;T&gt; as an array,
        /// so the constructors run even though the result is discarded.
        /// </summary>
        public static void CreateScopedStartupDependencies(this IServiceProvider provider)
        {
            // NOTE: resolving all the dependencies here to make sure that their constructor is called.
            provider.GetServices<ICreateOnScopeCreatedDependencies>();
        }

        /// <summary>
        /// Whatever Configuration holds at the first resolution in a scope is cached for that
        /// scope. If it is null, the scoped IVirtualFileSystemConfiguration resolves to null, and
        /// GetRequiredService for it, as in GetAdditionalPropertySettingsForScope, throws
        /// InvalidOperationException.
        /// </summary>
        private static IVirtualFileSystemConfiguration GetVirtualFileSystemConfiguration(IServiceProvider sp)
        {
            return sp.GetRequiredService<VirtualFileSystemConfigurationInitializer>().Configuration;
        }

        /// <summary>
        /// CreateFilenameFilters is enumerated once here, so each of its three filters is
        /// constructed once at registration time and that same instance is handed out for the
        /// container's lifetime. OnlineOnlyFileNameFilter and UploadFileFilter are added under
        /// their own classes only, so they are not among the IFileNameFilter registrations made
        /// here.
        /// </summary>
        private static void RegisterFilenameFilters(IServiceCollection serviceCollection)
        {
            var filters = CreateFilenameFilters();

            foreach (var filter in filters)
            {
                // Uses the instance overload: the filters exist before the provider does, so their
                // constructors get no injected dependencies, and the provider does not dispose
                // instances it did not create.
                serviceCollection.AddSingleton<IFileNameFilter>(filter);
            }

            serviceCollection.AddSingleton<OnlineOnlyFileNameFilter>();
            serviceCollection.AddSingleton<UploadFileFilter>();
        }

        /// <summary>
        /// Reads DriveType from the scope's IVirtualFileSystemConfiguration and passes it to the
        /// selector's Select. AddCore registers no
        /// IDriveTypeServiceSelector&lt;IDriveAdditionalPropertySettings&gt;;
        /// AddSingletonDriveTypeServiceSelector is the helper here that adds one. Without it,
        /// GetRequiredService throws InvalidOperationException the first time IDriveSettings is
        /// resolved in a scope.
        /// </summary>
        private static IDriveAdditionalPropertySettings GetAdditionalPropertySettingsForScope(IServiceProvider serviceProvider)
        {
            var config = serviceProvider.GetRequiredService<IVirtualFileSystemConfiguration>();
            return serviceProvider.GetRequiredService<IDriveTypeServiceSelector<IDriveAdditionalPropertySettings>>()
                .Select(config.DriveType);
        }

        /// <summary>
        /// ActivatorUtilities.CreateInstance fills the DriveSettings constructor parameter that
        /// matches the supplied additional property settings with that object and resolves every
        /// other parameter from the scope's provider. DriveSettings is not registered under its own
        /// type, so this factory is the only path in AddCore that builds it.
        /// </summary>
        private static IDriveSettings CreateDriveSettingsForScope(IServiceProvider serviceProvider)
        {
            var additionalPropertySettings = GetAdditionalPropertySettingsForScope(serviceProvider);
            return ActivatorUtilities
                .CreateInstance<DriveSettings>(serviceProvider, additionalPropertySettings);
        }

        /// <summary>
        /// All four online-only registrations are singletons. ExtensionBasedFileDetectorConfig is a
        /// class used as the service type with DefaultExtensionBasedFileDetectorConfig as its
        /// implementation, so anything asking for the base config type gets the default subclass.
        /// </summary>
        private static void RegisterOnlineOnlyFileServices(IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IOnlineOnlyFileService, OnlineOnlyFileService>();
            serviceCollection.AddSingleton<OnlineOnlyFiles.Detectors.ExtensionBasedFileDetectorConfig, OnlineOnlyFiles.Detectors.DefaultExtensionBasedFileDetectorConfig>();
            serviceCollection.AddSingleton<OnlineOnlyFiles.Detectors.IOnlineOnlyFileDetector, OnlineOnlyFiles.Detectors.ExtensionBasedFileDetector>();
            serviceCollection.AddSingleton<IFileUploadChecker, FileUploadChecker>();
        }

        /// <summary>
        /// An iterator, so each enumeration creates three new filter objects and enumerating twice
        /// yields distinct instances. Being internal, it lets other code in the assembly obtain the
        /// same filter set without the container.
        /// </summary>
        internal static IEnumerable<IFileNameFilter> CreateFilenameFilters()
        {
            yield return new ExcelTempFileFilter();
            yield return new AcadTempFileFilter();
            yield return new AftBackupFileFilter();
        }

        /// <summary>
        /// Adds two registrations per call: TServiceType as a singleton behind
        /// TServiceTypeInterface, and a DriveTypeToServiceType&lt;TServiceType&gt; for driveType,
        /// created immediately and registered as
        /// IDriveTypeToServiceType&lt;TServiceTypeInterface&gt;. Calling it for two drive types
        /// with the same interface adds two implementation registrations and two mapping instances.
        /// A single request for TServiceTypeInterface then returns the second call's
        /// implementation, and only an enumerable sees both.
        /// </summary>
        public static void AddSingletonAndDriveTypeToServiceType<TServiceTypeInterface, TServiceType>(
            this IServiceCollection serviceCollection, string driveType)
                where TServiceTypeInterface : class
                where TServiceType : class, TServiceTypeInterface
        {
            // TServiceType is registered only under the interface here, not under its own class.
            serviceCollection.AddSingleton<TServiceTypeInterface, TServiceType>();

            // Associate the instance of TServiceType with driveType
            var driveTypeToServiceType = new DriveTypeToServiceType<TServiceType>(driveType);
            serviceCollection.AddSingleton<IDriveTypeToServiceType<TServiceTypeInterface>>(driveTypeToServiceType);
        }

        public static void AddSingletonDriveTypeServiceSelector<TServiceTypeInterface, TAllDriveTypes>(
            this IServiceCollection serviceCollection)
            where TServiceTypeInterface : class
            where TAllDriveTypes : IDriveTypesProvider
        {
            // AddSingletonWithArgType, from the imported dependency-injection helpers, connects
            // the selector's registration to TAllDriveTypes. The constraint limits that type to an
            // IDriveTypesProvider, such as the AllDriveTypesProvider registered in AddCore.
            serviceCollection.AddSingletonWithArgType<IDriveTypeServiceSelector<TServiceTypeInterface>,
                DriveTypeServiceSelector<TServiceTypeInterface>,
                TAllDriveTypes>();
        }

        /// <summary>
        /// IRemoteFileSystemSettings is scoped, so DriveType is the current scope's value. AddCore
        /// does not register IRemoteFileSystemResolver, and if the container lacks it,
        /// GetRequiredService throws InvalidOperationException.
        /// </summary>
        private static IRemoteFileSystem GetRemoteFileSystemForScope(IServiceProvider sp)
        {
            var resolver = sp.GetRequiredService<IRemoteFileSystemResolver>();
            var settings =  sp.GetRequiredService<IRemoteFileSystemSettings>();
            return resolver.GetRemoteFileSystem(settings.DriveType);
        }

        /// <summary>
        /// The scope's remote file system is resolved first and passed to ActivatorUtilities, which
        /// fills JobFactory's matching constructor parameter with it and resolves the other
        /// parameters from the scope. Each scope's IJobFactory is therefore bound to the remote
        /// file system for that scope's drive type.
        /// </summary>
        private static IJobFactory CreateScopedJobFactory(IServiceProvider sp)
        {
            var remoteFileSystem = GetRemoteFileSystemForScope(sp);
            return ActivatorUtilities.CreateInstance<JobFactory>(sp, remoteFileSystem);
        }

    }
}
