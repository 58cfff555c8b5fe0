/*
 * Walks every subscribed project under the workspace location of its mounted drive and asks the
 * unsync helper what is unsynced there. The UseScanning setting picks one of two modes. With it
 * off, the walk stops at the first project with unsynced or unfiltered untracked items, and
 * RunWorkflow shows a warning balloon naming that project. With it on, each project that yields a
 * sample path has its scanned-project cache record cleared and a workspace activity hint recorded;
 * no balloon is shown. Errors while gathering are logged and swallowed, and cancellation yields
 * null, so neither case shows a balloon.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Core.ExtensionMethods;
using Melvitia.Core.Filter;
using Melvitia.Core.Helpers;
using Melvitia.Core.SubscriptionManager;
using Melvitia.DiagnosticLogs;
using Melvitia.Server.Core.Interfaces;
using Melvitia.Server.Core.Messaging;
using Melvitia.VirtualFileSystem.Contracts;

using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Implementation of IScanForUnsyncedItemsWorkflowLauncher that scans the subscribed projects
    /// for unsynced items.
    /// </summary>
    /// <see cref="IScanForUnsyncedItemsWorkflowLauncher"/>
    internal class ScanForUnsyncedItemsWorkflowLauncher : IScanForUnsyncedItemsWorkflowLauncher
    {
        /// <summary>
        /// Produces the unsync, untracked and unfinished hydration/dehydration results for a
        /// project's starting path.
        /// </summary>
        private readonly IUnsyncExcludedDataCollectionHelper _unsyncHelper;
        private readonly ITrayNotifier _trayNotifier;
        private readonly ILogger _logger;
        private readonly IReadOnlySubscriptionManager _subManager;
        private readonly IDriveSelector _driveSelector;
        private readonly ISyncFilter _syncFilter;
        private readonly IWorkspaceActivityHintDispatcher _hintDispatcher;
        /// <summary>
        /// Cleared per project, keyed by its subscription folder path, in the scanning mode only.
        /// </summary>
        private readonly IScannedProjectCache _scannedProjectCache;
        private readonly IScanForUnsyncedItemsWorkflowLauncherSettings _settings;

        public ScanForUnsyncedItemsWorkflowLauncher(IUnsyncExcludedDataCollectionHelper unsyncHelper,
                                                    ITrayNotifier trayNotifier,
                                                    ILogger logger,
                                                    IReadOnlySubscriptionManager subManager,
                                                    IDriveSelector driveSelector,
                                                    ISyncFilter syncFilter,
                                                    IWorkspaceActivityHintDispatcher hintDispatcher,
                                                    IScannedProjectCache scannedProjectCache,
                                                    IScanForUnsyncedItemsWorkflowLauncherSettings settings)
        {
            Check.IsNotNull(unsyncHelper, nameof(unsyncHelper));
            Check.IsNotNull(trayNotifier, nameof(trayNotifier));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(subManager, nameof(subManager));
            Check.IsNotNull(driveSelector, nameof(driveSelector));
            Check.IsNotNull(syncFilter, nameof(syncFilter));
            Check.IsNotNull(hintDispatcher, nameof(hintDispatcher));
            Check.IsNotNull(scannedProjectCache, nameof(scannedProjectCache));
            Check.IsNotNull(settings, nameof(settings));

            _unsyncHelper = unsyncHelper;
            _trayNotifier = trayNotifier;
            // All messages from this launcher go to the "UnsyncedCheck" context logger.
            _logger = logger.CreateContextLogger("UnsyncedCheck");
            _subManager = subManager;
            _driveSelector = driveSelector;
            _syncFilter = syncFilter;
            _hintDispatcher = hintDispatcher;
            _scannedProjectCache = scannedProjectCache;
            _settings = settings;
        }

        /// <summary>
        /// The balloon depends only on the returned project name and on UseScanning being off; in
        /// scanning mode the hints already recorded during gathering are the only effect.
        /// </summary>
        public void RunWorkflow(CancellationToken cancellationToken)
        {
            string? firstProjectWithUnsynced = GatherResultsCreateScanHintsAndReportAnalytics(cancellationToken);

            if (firstProjectWithUnsynced != null)
            {
                if (_settings.UseScanning == false)
                {
                    // The balloon text takes no arguments; only the title is formatted with the
                    // project display name.
                    string text = string.Format(CultureInfo.CurrentCulture, Resources.UnsyncedFilesBalloonText);
                    string title = string.Format(CultureInfo.CurrentCulture, Resources.UnsyncedFilesBalloonTitle, firstProjectWithUnsynced);
                    _trayNotifier.ShowBalloon(text, TrayNotifier.PostType.Warning, title);
                }
            }
        }

        /// <summary>
        /// Returns the display name of the first project found with unsynced data, or null when
        /// none is found, on cancellation, or on any exception in the non-scanning mode. In
        /// scanning mode, an exception part way through still returns a name found before it.
        /// </summary>
        private string? GatherResultsCreateScanHintsAndReportAnalytics(CancellationToken cancellationToken)
        {
            string? firstProjectWithUnsynced = null;

            try
            {
                using (_logger.CreatePerformanceLog(LogType.Verbose, "Check subscriptions for unsynced items"))
                {
                    // Mounted drives are fetched once and reused for every subscription in the
                    // loop.
                    var workspaces = _driveSelector.GetMountedDrives();
                    foreach (var subscription in _subManager.GetAll().Subscribed())
                    {
                        // Cancellation is checked once per subscription, before its query, and
                        // returns null even if hints were already recorded for earlier projects.
                        if (cancellationToken.IsCancellationRequested == true)
                        {
                            return null;
                        }

                        // First throws when no mounted drive has the subscription's DriveType; the
                        // catch below then ends the scan for all remaining projects.
                        var driveSettings = workspaces
                                .First(d => d.Settings.DriveType == subscription.DriveType)
                                .Settings;
                        // For example, workspace "D:\Work" and folder "ProjA\Models" give
                        // "D:\Work\ProjA\Models".
                        string startingPath = Path.Combine(driveSettings.WorkspaceLocation, subscription.SubscriptionFolderPath);
                        IUnsyncDataResults results = _unsyncHelper.GetUnsyncAndExcludedData(startingPath);

                        if (_settings.UseScanning == false)
                        {
                            // This code path scans whole projects linearly, looking for unsynced items.

                            bool anyUnsynced = results.UnsyncFiles.Any() ||
                                               results.UnsyncFolders.Any() ||
                                               results.UntrackedFiles.Any(f => _syncFilter.AvoidSync(new FileSystemPath(f)) != true);
                            // Untracked files count as unsynced unless the sync filter's AvoidSync
                            // returns true for them.
                            if (anyUnsynced == false)
                            {
                                continue;
                            }

                            // Returning here leaves later projects unchecked; one name is enough
                            // for the balloon.
                            return subscription.DisplaySubscriptionName;
                        }
                        else
                        {
                            // This code path instead collects a sample path from the queries and records a workspace activity hint for it.

                            if (results.HasUnsyncData == true)
                            {
                                // One sample path is taken, in this priority: unsynced files,
                                // unsynced folders, untracked files the filter does not avoid,
                                // unfinished hydrations, then unfinished dehydrations. If
                                // HasUnsyncData is true but every list is empty or filtered out,
                                // no hint is recorded.
                                string? unsyncPath =
                                    results.UnsyncFiles.FirstOrDefault() ??
                                    results.UnsyncFolders.FirstOrDefault() ??
                                    results.UntrackedFiles
                                        .Where(f => _syncFilter.AvoidSync(new FileSystemPath(f)) != true)
                                        .FirstOrDefault() ??
                                    results.UnfinishedHydrations.FirstOrDefault() ??
                                    results.UnfinishedDehydrations.FirstOrDefault();

                                if (unsyncPath != null)
                                {
                                    RecordHintPathAndForceFullScanForProject(unsyncPath, subscription);

                                    // Only the first project's name is kept, but the loop
                                    // continues so every project with a sample path gets a hint.
                                    firstProjectWithUnsynced ??= subscription.DisplaySubscriptionName;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the failed drive lookup, ends the loop for all
                // remaining subscriptions.
                _logger.Error(ex, "Error scanning workspace folder structures for unsynced paths");
            }

            return firstProjectWithUnsynced;
        }

        /// <summary>
        /// Clears the cache record first, then records a LiveTelemetry hint from the UploadManager
        /// source for the sample path.
        /// </summary>
        private void RecordHintPathAndForceFullScanForProject(string? hintPath, ISubscription subscription)
        {
            _scannedProjectCache.ClearRecordForPartialPath(subscription.SubscriptionFolderPath);
            _hintDispatcher.RecordHint(new WorkspaceActivityHint(new FileSystemPath(hintPath), WorkspaceActivityEventType.LiveTelemetry, WorkspaceActivitySource.UploadManager));
        }
    }
}
