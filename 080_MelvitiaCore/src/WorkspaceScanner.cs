/*
 * Compares a workspace on disk against a sync store for the virtual file system. The constructor
 * checks and stores a fixed set of collaborators: sync operations, a workspace gatherer, a
 * scanned-project cache, the file system and watcher factory, ignore filtering, duplicate
 * handling, hints, hydration, analytics and settings. CompareWorkspace passes its arguments to
 * CompareWorkspaceInternal. If that call reports an inconsistent scan database, it runs once more
 * without the paths-requiring-scan tracker.
 */
using Autodesk.Common;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.Exceptions;
using Melvitia.Core.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Scanning;
using System;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Melvitia.Core
{
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        /// <summary>
        /// Every field is readonly and set once by the constructor, so all comparisons made by one
        /// instance share the same collaborators.
        /// </summary>
        private readonly ISyncOperations _syncOperations;
        private readonly IWorkspaceGatherer _workspaceGatherer;
        private readonly IScannedProjectCache _scannedProjectCache;
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemWatcherExFactory _fileSystemWatcherFactory;
        private readonly IScanningPathIgnoreFilter _scanningPathIgnoreFilter;
        private readonly IWorkspaceScannerDuplicateHandler _duplicateHandler;
        private readonly IWorkspaceScannerDuplicatePlaceholderChecker _duplicatePlaceholderChecker;
        private readonly IWorkspaceActivityHintDispatcher _hintDispatcher;
        private readonly IHydrationManager _hydrationManager;
        private readonly IWorkspaceScannerAnalyticsRecorder _workspaceScannerAnalytics;
        private readonly IWorkspaceScannerSettings _settings;
        private readonly ILogger _logger;

        /// <summary>
        /// Only the Startup and Manual scan types count as full scans; every other scan type
        /// returns false.
        /// </summary>
        internal static bool IsFullScan(IWorkspaceScannerAnalyticsData.WorkspaceScanType scanType) =>
            scanType == IWorkspaceScannerAnalyticsData.WorkspaceScanType.Startup
            || scanType == IWorkspaceScannerAnalyticsData.WorkspaceScanType.Manual;

        /// <summary>
        /// Thirteen dependencies are injected, and none of them is optional.
        /// </summary>
        public WorkspaceScanner(ISyncOperations syncOperations,
            IWorkspaceGatherer workspaceGatherer,
            IScannedProjectCache scannedProjectCache,
            IFileSystem fileSystem,
            IFileSystemWatcherExFactory fileSystemWatcherFactory,
            IScanningPathIgnoreFilter scanningPathIgnoreFilter,
            IWorkspaceScannerDuplicateHandler duplicateHandler,
            IWorkspaceScannerDuplicatePlaceholderChecker duplicatePlaceholderChecker,
            IWorkspaceActivityHintDispatcher hintDispatcher,
            IHydrationManager hydrationManager,
            IWorkspaceScannerAnalyticsRecorder workspaceScannerAnalytics,
            IWorkspaceScannerSettings settings,
            ILogger logger)
        {
            // Each argument is checked with IsNotNull under its own parameter name, and all the
            // checks run before any field is assigned.
            syncOperations.IsNotNull(nameof(syncOperations));
            workspaceGatherer.IsNotNull(nameof(workspaceGatherer));
            scannedProjectCache.IsNotNull(nameof(scannedProjectCache));
            fileSystem.IsNotNull(nameof(fileSystem));
            fileSystemWatcherFactory.IsNotNull(nameof(fileSystemWatcherFactory));
            scanningPathIgnoreFilter.IsNotNull(nameof(scanningPathIgnoreFilter));
            duplicateHandler.IsNotNull(nameof(duplicateHandler));
            duplicatePlaceholderChecker.IsNotNull(nameof(duplicatePlaceholderChecker));
            hintDispatcher.IsNotNull(nameof(hintDispatcher));
            hydrationManager.IsNotNull(nameof(hydrationManager));
            workspaceScannerAnalytics.IsNotNull(nameof(workspaceScannerAnalytics));
            settings.IsNotNull(nameof(settings));
            logger.IsNotNull(nameof(logger));

            _syncOperations = syncOperations;
            _workspaceGatherer = workspaceGatherer;
            _scannedProjectCache = scannedProjectCache;
            _fileSystem = fileSystem;
            _fileSystemWatcherFactory = fileSystemWatcherFactory;
            _scanningPathIgnoreFilter = scanningPathIgnoreFilter;
            _duplicateHandler = duplicateHandler;
            _duplicatePlaceholderChecker = duplicatePlaceholderChecker;
            _hintDispatcher = hintDispatcher;
            _hydrationManager = hydrationManager;
            _workspaceScannerAnalytics = workspaceScannerAnalytics;
            _settings = settings;
            // The stored logger is a context logger tagged with the class name, not the logger
            // that was passed in, so entries written through it carry that context.
            _logger = logger.CreateContextLogger(new[] { nameof(WorkspaceScanner) }, null);
        }

        /// <summary>
        /// Makes at most two attempts. The cancellation token is optional and may be null, and it
        /// is passed unchanged to both attempts.
        /// </summary>
        public CompareWorkspaceResult CompareWorkspace(ScanSource scanSource,
            FolderPath rootScanPath,
            ISyncStore syncStore,
            IPathsRequiringScanTracker pathsRequiringScanTracker,
            IPendingDeleteTracker pendingDeleteTracker,
            CancellationToken? cancellationToken = null)
        {
            // Only WorkspaceScanDatabaseInconsistentException triggers the retry. Any other
            // exception from the first attempt reaches the caller unchanged.
            try
            {
                // Sometimes there is an issue where we get back a SyncStore Exception because the database state is inconsistent.
                // This exception is alright and we can try again.
                return CompareWorkspaceInternal(scanSource, rootScanPath, syncStore, pathsRequiringScanTracker, pendingDeleteTracker, cancellationToken);
            }
            catch (WorkspaceScanDatabaseInconsistentException)
            {
                // The retry keeps the same scan source, root path, sync store, pending-delete
                // tracker and token, but passes null in place of pathsRequiringScanTracker. This
                // call sits inside the catch block, so a second inconsistency exception is not
                // caught here and propagates to the caller.
                return CompareWorkspaceInternal(scanSource, rootScanPath, syncStore, null, pendingDeleteTracker, cancellationToken);
            }
        }
    }
}
