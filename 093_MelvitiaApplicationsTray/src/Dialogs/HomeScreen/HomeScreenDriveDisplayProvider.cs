/*
 * Builds the home screen drive displays from the mounted drives and the legacy data source
 * instances, one entry per item whose drive type is in the known drive type list. Mounted drives
 * get an activity view model that loads its job history. Its storage exceptions are re-raised
 * through HomeScreenStorageExceptionOccurred. Legacy instances get a legacy connector view model.
 * Both kinds take their badge image and text from a per-drive-type branding service, and the
 * result is sorted by drive priority. GetDriveDisplaysIfChanged lets callers skip the rebuild when
 * the set of drive and instance IDs has not changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay;
using Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters;
using Melvitia.Applications.Tray.SingleSignOn;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.Drive;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.SubscriptionManager;
using Melvitia.VirtualFileSystem.Contracts;
using Microsoft.Extensions.Options;
using Melvitia.Common.Utilities.DependencyInjection;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

internal class HomeScreenDriveDisplayProvider : IHomeScreenDriveDisplayProvider {
    /// <summary>
    /// Raised when any activity view model created here reports a storage exception; the args pass
    /// through unchanged.
    /// </summary>
    public event Action<StorageExceptionEventArgs>? HomeScreenStorageExceptionOccurred;

    /// <summary>
    /// Most of these services are only stored so they can be handed to each
    /// ActivityDisplayViewModel built in CreateDriveDisplays.
    /// </summary>
    public HomeScreenDriveDisplayProvider(IDriveSelector driveSelector,
                                          IJobProcessor jobProcessor,
                                          IUserInterfaceContext userInterfaceContext,
                                          IJobHistorian jobHistorian,
                                          ISubscriptionManager subscriptionManager,
                                          ILoginManager loginManager,
                                          ILegacyPendingActionsBridge legacyPendingActionsBridge,
                                          IEnumerable<IJobContextMenuPresenter> jobContextMenuPresenters,
                                          IOptions<ActivityDisplayViewModelOptions> activityDisplayOptions,
                                          ISyncStatusEnabled syncEnabledManager,
                                          IShowUrlCommandFactory showUrlCommandFactory,
                                          IAttentionManager attentionManager,
                                          ISystemStatusEvents systemStatusEvents,
                                          IActivityCommandRouter activityCommandRouter,
                                          IRemoteFileSystemResolver rfsResolver,
                                          IDriveTypeServiceSelector<IDriveBranding2> driveBranding2Selector,
                                          IDriveTypeServiceSelector<IDriveBranding> driveBrandingSelector,
                                          IDriveTypesProvider driveTypesProvider,
                                          IFileIconRetriever fileIconRetriever,
                                          IDriveDisplayPriority drivePriority,
                                          ILogger logger) {
        Check.IsNotNull(driveSelector, nameof(driveSelector));
        Check.IsNotNull(jobProcessor, nameof(jobProcessor));
        Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
        Check.IsNotNull(jobHistorian, nameof(jobHistorian));
        Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
        Check.IsNotNull(loginManager, nameof(loginManager));
        Check.IsNotNull(legacyPendingActionsBridge, nameof(legacyPendingActionsBridge));
        Check.IsNotNull(jobContextMenuPresenters, nameof(jobContextMenuPresenters));
        Check.IsNotNull(activityDisplayOptions, nameof(activityDisplayOptions));
        Check.IsNotNull(syncEnabledManager, nameof(syncEnabledManager));
        Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));
        Check.IsNotNull(attentionManager, nameof(attentionManager));
        Check.IsNotNull(systemStatusEvents, nameof(systemStatusEvents));
        Check.IsNotNull(activityCommandRouter, nameof(activityCommandRouter));
        Check.IsNotNull(rfsResolver, nameof(rfsResolver));
        Check.IsNotNull(driveBrandingSelector, nameof(driveBrandingSelector));
        Check.IsNotNull(driveBranding2Selector, nameof(driveBranding2Selector));
        Check.IsNotNull(driveTypesProvider, nameof(driveTypesProvider));
        Check.IsNotNull(fileIconRetriever, nameof(fileIconRetriever));
        Check.IsNotNull(logger, nameof(logger));

        _driveSelector = driveSelector;
        _jobProcessor = jobProcessor;
        _userInterfaceContext = userInterfaceContext;
        _jobHistorian = jobHistorian;
        _subscriptionManager = subscriptionManager;
        _loginManager = loginManager;
        _legacyPendingActionsBridge = legacyPendingActionsBridge;
        _jobContextMenuPresenters = jobContextMenuPresenters;
        _activityDisplayOptions = activityDisplayOptions;
        _syncEnabledManager = syncEnabledManager;
        _showUrlCommandFactory = showUrlCommandFactory;
        _attentionManager = attentionManager;
        _systemStatusEvents = systemStatusEvents;
        _activityCommandRouter = activityCommandRouter;
        _rfsResolver = rfsResolver;
        _driveBrandingSelector = driveBrandingSelector;
        _driveBranding2Selector = driveBranding2Selector;
        // Only the provider's DriveTypes sequence is kept, not the provider itself.
        // IsDriveTypeKnownDrive checks each drive type against it.
        _alldriveTypes = driveTypesProvider.DriveTypes;
        _fileIconRetriever = fileIconRetriever;
        _drivePriority = drivePriority;
        // Log entries from this class are tagged with the class name.
        _logger = logger.CreateContextLogger(tags: [nameof(HomeScreenDriveDisplayProvider)]);
    }

    /// <summary>
    /// Builds a new set of view models, controls and displays on every call; only the badge images
    /// are reused from the cache.
    /// </summary>
    public IReadOnlyCollection<HomeScreenDriveDisplay> GetDriveDisplays() {
        var mountedDrives = _driveSelector.GetMountedDrives();
        var legacyDataSourceInstances = _legacyPendingActionsBridge.GetLegacyDataSourceInstances();

        return CreateDriveDisplays(mountedDrives, legacyDataSourceInstances);
    }

    /// <summary>
    /// Compares the IDs of the mounted drives and legacy instances with knownDrives as sets, so
    /// order and duplicates are ignored. Example: known {A, B} and current {B, A} returns false
    /// with null output. Current {A, B, C} returns true and rebuilds every display.
    /// </summary>
    public bool GetDriveDisplaysIfChanged(IEnumerable<Guid> knownDrives, [NotNullWhen(returnValue: true)] out IReadOnlyCollection<HomeScreenDriveDisplay>? driveDisplays) {
        var mountedDrives = _driveSelector.GetMountedDrives();
        var legacyDataSourceInstances = _legacyPendingActionsBridge.GetLegacyDataSourceInstances();
        var driveIds = mountedDrives.Select(d => d.Settings.Id);
        var dataSourceIds = legacyDataSourceInstances.Select(dsi => dsi.Id);
        // Drive and instance IDs share one set, so a Guid that appears in both lists counts once.
        var driveIdsHash = driveIds.Concat(dataSourceIds).ToHashSet();
        // An empty knownDrives matches only when no drive is mounted and there are no legacy
        // instances.
        if (driveIdsHash.SetEquals(knownDrives)) {
            driveDisplays = null;
            return false;
        }

        // The drive and instance results fetched above are passed on here rather than fetched
        // again.
        driveDisplays = CreateDriveDisplays(mountedDrives, legacyDataSourceInstances);
        return true;
    }

    /// <summary>
    /// For an unknown type, logs a warning and returns false, so the caller drops that item instead
    /// of failing.
    /// </summary>
    private bool IsDriveTypeKnownDrive(string driveType) {
        if (_alldriveTypes.Contains(driveType)) {
            return true;
        }

        _logger.Log(LogType.Warning, "Drive Type '{DriveType}' is not known so a drive display for it cannot be created",
            driveType);
        return false;
    }

    private IReadOnlyCollection<HomeScreenDriveDisplay> CreateDriveDisplays(
        IEnumerable<IReadOnlyMountedDrive> mountedDrives,
        IEnumerable<ILegacyDataSourceInstance> legacyDataSourceInstances) {
        var driveDisplays = new List<HomeScreenDriveDisplay>();

        // For each mounted drive, the short display name comes from the remote file system
        // resolved for its type. The branding comes from the IDriveBranding2 selector.
        foreach (var driveSettings in mountedDrives.Select(d => d.Settings)) {
            string driveType = driveSettings.DriveType;

            var info = new DriveInformation(
                _rfsResolver.GetRemoteFileSystem(driveType).ShortDisplayName,
                driveSettings.Id,
                driveType);
            var branding = _driveBranding2Selector.Select(driveType);

            var viewModel = new ActivityDisplayViewModel(
                info,
                _jobProcessor,
                _userInterfaceContext,
                _jobHistorian,
                _subscriptionManager,
                _jobContextMenuPresenters,
                _loginManager,
                _syncEnabledManager,
                _showUrlCommandFactory,
                _activityDisplayOptions,
                _attentionManager,
                _systemStatusEvents,
                _activityCommandRouter,
                branding,
                _fileIconRetriever,
                _logger);

            // Unknown types get no display, so no subscription, history load or control is set up
            // for them.
            if (IsDriveTypeKnownDrive(driveType)) {
                // The handler is attached before LoadHistoricalJobs is called, so any
                // StorageExceptionOccurred raised during that call is forwarded.
                viewModel.StorageExceptionOccurred += OnViewModelStorageExceptionOccurred;
                viewModel.LoadHistoricalJobs();

                var imageSource = GetOrCacheBitmapSource(driveType, branding.SmallBadgeBitmap);
                var text = branding.DisplayName;
                // The name and ID come from the drive settings, and the badge and text from the
                // branding. The view model is wrapped in an ActivityDisplayControl, which the
                // content selector checks for queued jobs.
                var driveDisplay = new HomeScreenDriveDisplay(
                    driveType,
                    driveSettings.Id,
                    driveSettings.Name,
                    imageSource,
                    text,
                    new ActivityDisplayControl(viewModel));
                driveDisplays.Add(driveDisplay);
            }
        }

        // Legacy data source instances use their DataSourceType as the drive type and take their
        // branding from the IDriveBranding selector.
        foreach (var legacyDataSourceInstance in legacyDataSourceInstances) {
            if (IsDriveTypeKnownDrive(legacyDataSourceInstance.DataSourceType)) {
                string driveType = legacyDataSourceInstance.DataSourceType;

                var branding = _driveBrandingSelector.Select(driveType);

                var imageSource = GetOrCacheBitmapSource(driveType, branding.SmallBadgeBitmap);
                var text = branding.DisplayName;
                // The legacy connector view model needs only the bridge, the instance and the URL
                // command factory, and no storage exception event is wired for it.
                var viewModel = new LegacyConnectorDisplayViewModel(_legacyPendingActionsBridge, legacyDataSourceInstance, _showUrlCommandFactory);
                var driveDisplay = new HomeScreenDriveDisplay(
                    driveType,
                    legacyDataSourceInstance.Id,
                    legacyDataSourceInstance.Name,
                    imageSource,
                    text,
                    new LegacyConnectorDisplayControl(viewModel));
                driveDisplays.Add(driveDisplay);
            }
        }

        // Sorts in ascending order of each display's drive type priority, so lower values come
        // first. Example: priorities 2, 0, 1 come out as 0, 1, 2. List.Sort is unstable, so
        // displays with equal priority may end up in any order.
        driveDisplays.Sort((a, b) => _drivePriority.GetPriority(a.DriveType).CompareTo(_drivePriority.GetPriority(b.DriveType)));

        return driveDisplays;
    }

    /// <summary>
    /// Forwards the view model's args unchanged; when there are no subscribers, the
    /// null-conditional call does nothing.
    /// </summary>
    private void OnViewModelStorageExceptionOccurred(StorageExceptionEventArgs args) {
        HomeScreenStorageExceptionOccurred?.Invoke(args);
    }

    /// <summary>
    /// Converts a branding bitmap to a WPF BitmapSource once per drive type and returns the stored
    /// copy after that, even if a later call passes a different bitmap for that type.
    /// </summary>
    private System.Windows.Media.Imaging.BitmapSource GetOrCacheBitmapSource(string driveType, System.Drawing.Bitmap bitmap) {
        if (!_bitmapSourceCache.TryGetValue(driveType, out var cached)) {
            cached = bitmap.ToBitmapSource();
            _bitmapSourceCache[driveType] = cached;
        }
        return cached;
    }

    /// <summary>
    /// Keys ignore case, so drive types that differ only in letter case share one cached image.
    /// Entries are never removed, so the cache lasts as long as the provider.
    /// </summary>
    private readonly Dictionary<string, System.Windows.Media.Imaging.BitmapSource> _bitmapSourceCache = new(StringComparer.OrdinalIgnoreCase);
    private readonly IDriveSelector _driveSelector;
    private readonly IJobProcessor _jobProcessor;
    private readonly IUserInterfaceContext _userInterfaceContext;
    private readonly IJobHistorian _jobHistorian;
    private readonly ISubscriptionManager _subscriptionManager;
    private readonly ILoginManager _loginManager;
    private readonly ILegacyPendingActionsBridge _legacyPendingActionsBridge;
    private readonly IEnumerable<IJobContextMenuPresenter> _jobContextMenuPresenters;
    private readonly IOptions<ActivityDisplayViewModelOptions> _activityDisplayOptions;
    private readonly ILogger _logger;
    private readonly ISyncStatusEnabled _syncEnabledManager;
    private readonly IShowUrlCommandFactory _showUrlCommandFactory;
    private readonly IAttentionManager _attentionManager;
    private readonly IActivityCommandRouter _activityCommandRouter;
    private readonly ISystemStatusEvents _systemStatusEvents;
    private readonly IRemoteFileSystemResolver _rfsResolver;
    private readonly IDriveTypeServiceSelector<IDriveBranding> _driveBrandingSelector;
    private readonly IDriveTypeServiceSelector<IDriveBranding2> _driveBranding2Selector;
    /// <summary>
    /// Drive type names that each mounted drive and legacy instance is checked against before a
    /// display is built.
    /// </summary>
    private readonly IEnumerable<string> _alldriveTypes;
    private readonly IFileIconRetriever _fileIconRetriever;
    private readonly IDriveDisplayPriority _drivePriority;
}
