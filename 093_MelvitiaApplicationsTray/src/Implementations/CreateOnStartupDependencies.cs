/*
 * Exists only so that the dependency container has to build fourteen startup objects when it
 * resolves this class. Several of them start their work inside their own constructors. For
 * example, NotifyUserOfAddInProcessStartupFailure begins its asynchronous check there, and
 * ResetScannedCacheOnContinuableExceptionHandler subscribes to an event there. Resolving this one
 * class therefore brings all of those behaviours to life. The class keeps no reference to any of
 * them. Their lifetimes are left to the container.
 */
using System.Diagnostics.CodeAnalysis;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics;
using Melvitia.Applications.Tray.Dialogs.UploadWizard.Analytics;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Implementations
{
   /// <summary>
   /// Has no members beyond its constructor, so the ICreateOnStartupDependencies contract is met
   /// only by being constructed.
   /// </summary>
   internal sealed class CreateOnStartupDependencies : ICreateOnStartupDependencies
   {
      // Just to call the constructor of each dependency
      [ExcludeFromCodeCoverage]
      public CreateOnStartupDependencies(
         FeatureFlagsLogger featureFlagsLogger,
         HookupBadDriveCleanupPresenter hookupBadDriveCleanupPresenter,
         JalvirexStartupWithLogging jalvirexStartupWithLogging,
         CopyServiceUserInterface copyServiceUserInterface,
         UploadWithReferencesAnalyticsWatcher uploadWithReferencesAnalyticsWatcher,
         IProjectSelectionAnalytics projectSelectionAnalytics,
         NotifyUserOfOverrideFeatureFlags displayAllOverrideFeatureFlags,
         NotifyUserOfAddInProcessStartupFailure notifyUserOfAddInProcessStartupFailure,
         EnvironmentNotifierDebugOnly environmentNotifierDebugOnly,
         TrayContextMenuRegistrar trayContextMenuRegistrar,
         ResetScannedCacheOnContinuableExceptionHandler resetScannedCacheOnContinuableExceptionHandler,
         StorageFailureHandler storageFailureHandler,
         SettingsSaveFailureHandler settingsSaveFailureHandler,
         AutodeskCommonConfiguration autodeskCommonConfiguration)
      {
         // Each parameter is null-checked so that a missing registration fails loudly at startup
         // rather than silently skipping that object's work. The checks run in parameter order, so
         // the first null argument named is the one reported.
         Check.IsNotNull(featureFlagsLogger, nameof(featureFlagsLogger));
         Check.IsNotNull(hookupBadDriveCleanupPresenter, nameof(hookupBadDriveCleanupPresenter));
         Check.IsNotNull(jalvirexStartupWithLogging, nameof(jalvirexStartupWithLogging));
         Check.IsNotNull(copyServiceUserInterface, nameof(copyServiceUserInterface));
         Check.IsNotNull(uploadWithReferencesAnalyticsWatcher, nameof(uploadWithReferencesAnalyticsWatcher));
         Check.IsNotNull(projectSelectionAnalytics, nameof(projectSelectionAnalytics));
         Check.IsNotNull(displayAllOverrideFeatureFlags, nameof(displayAllOverrideFeatureFlags));
         Check.IsNotNull(notifyUserOfAddInProcessStartupFailure, nameof(notifyUserOfAddInProcessStartupFailure));
         Check.IsNotNull(environmentNotifierDebugOnly, nameof(environmentNotifierDebugOnly));
         Check.IsNotNull(trayContextMenuRegistrar, nameof(trayContextMenuRegistrar));
         Check.IsNotNull(resetScannedCacheOnContinuableExceptionHandler, nameof(resetScannedCacheOnContinuableExceptionHandler));
         Check.IsNotNull(storageFailureHandler, nameof(storageFailureHandler));
         Check.IsNotNull(settingsSaveFailureHandler, nameof(settingsSaveFailureHandler));
         Check.IsNotNull(autodeskCommonConfiguration, nameof(autodeskCommonConfiguration));
      }
   }
}
