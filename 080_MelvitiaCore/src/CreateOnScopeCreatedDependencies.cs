/*
 * Holds no state and does no work of its own beyond passing its fourteen constructor parameters to
 * null checks. Its effect comes from being resolved through constructor injection: the container
 * must build each listed object first. So when this object is created for a scope, the mediators,
 * watchers, analytics reporters, lock-icon enforcer, naming-standard manager and migration
 * services come into existence with it. Whatever those objects do in their own constructors, such
 * as hooking events, starts at that point.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.Drive.Menus.Analytics;
using Melvitia.Core.Drive.Menus;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Migrations;
using Melvitia.Core.SubscriptionManager.Analytics;
using Melvitia.VirtualFileSystem.Contracts;
using Autodesk.Extensions;

namespace Melvitia.Core
{
    internal sealed class CreateOnScopeCreatedDependencies : ICreateOnScopeCreatedDependencies
    {
        /// <summary>
        /// Parameters are checked and then dropped, so the created objects stay alive only while
        /// the container or their own event subscriptions keep them referenced.
        /// </summary>
        public CreateOnScopeCreatedDependencies(
                ILockIconEnforcer lockIconEnforcer,
                PathsRequiringScanningTrackerToSyncManagerMediator pathsRequiringScanningTrackerToSyncManagerMediator,
                PermissionsChangedToSyncManagerMediator permissionsChangedToSyncManagerMediator,
                WorkspaceActivityImplicitLocking workspaceActivityImplicitLocking,
                ILocalNamingStandardManager localNamingStandardManager,
                SyncManagerSystemStatusWatcher syncManagerSystemStatusWatcher,
                UploadReferencesForDropMenuAnalytics uploadReferencesForDropMenuAnalytics,
                ScopedRemoteToLocalWorkspaceChangesWatcher scopedRemoteToLocalWorkspaceChangesWatcher,
                ScopedSyncManagerEventsWatcher scopedSyncManagerEventsWatcher,
                MenuFacilitatorAnalytics menuFacilitatorAnalytics,
                SubscriptionManagerStartupAnalytics subscriptionManagerStartupAnalytics,
                IMigrationsManager migrationsManager,
                ISubscriptionsMigrator subscriptionsMigrator,
                PermissionsJobRefresherAnalytics permissionsJobRefresherAnalytics)
        {
            // The checks run in parameter order; adding a dependency means adding both a parameter
            // and its check here.
            Check.IsNotNull(lockIconEnforcer, nameof(lockIconEnforcer));
            Check.IsNotNull(pathsRequiringScanningTrackerToSyncManagerMediator, nameof(pathsRequiringScanningTrackerToSyncManagerMediator));
            Check.IsNotNull(permissionsChangedToSyncManagerMediator, nameof(permissionsChangedToSyncManagerMediator));
            Check.IsNotNull(workspaceActivityImplicitLocking, nameof(workspaceActivityImplicitLocking));
            Check.IsNotNull(localNamingStandardManager, nameof(localNamingStandardManager));
            Check.IsNotNull(syncManagerSystemStatusWatcher, nameof(syncManagerSystemStatusWatcher));
            Check.IsNotNull(uploadReferencesForDropMenuAnalytics, nameof(uploadReferencesForDropMenuAnalytics));
            Check.IsNotNull(scopedRemoteToLocalWorkspaceChangesWatcher, nameof(scopedRemoteToLocalWorkspaceChangesWatcher));
            Check.IsNotNull(scopedSyncManagerEventsWatcher, nameof(scopedSyncManagerEventsWatcher));
            Check.IsNotNull(menuFacilitatorAnalytics, nameof(menuFacilitatorAnalytics));
            Check.IsNotNull(subscriptionManagerStartupAnalytics, nameof(subscriptionManagerStartupAnalytics));
            Check.IsNotNull(migrationsManager, nameof(migrationsManager));
            Check.IsNotNull(subscriptionsMigrator, nameof(subscriptionsMigrator));
            Check.IsNotNull(permissionsJobRefresherAnalytics, nameof(permissionsJobRefresherAnalytics));
        }
    }
}
