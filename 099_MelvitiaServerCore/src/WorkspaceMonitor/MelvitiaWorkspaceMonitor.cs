/*
 * Connects a lower-level workspace monitor to the service layer. The constructor subscribes to the
 * monitor's events, and Start stores the service and pending-task manager that the handlers later
 * use, starts the monitor and seeds the monitored folders from file-server workspaces. Save and
 * file-open events become a single WorkspaceMonitorPendingTask per batch queued on the
 * pending-tasks manager. Folder-open events are resolved to the opening application, and for one
 * application the folder's downloadable project files are prepared for open. Every handler is
 * timed, any exception is logged and recorded instead of propagated, and every change to the
 * folder set republishes the whole set to the monitor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.General;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using Melvitia.Server.WorkspaceMonitor;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using HostRelativePath = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath;
using Melvitia.Common.Contracts.FileSystem.Common;
using Directory = Autodesk.Common.IO.Directory;

namespace Melvitia.Server.Core.WorkspaceMonitor
{
    internal sealed partial class MelvitiaWorkspaceMonitor : IMelvitiaWorkspaceMonitor, IFileMonitorList, IDisposable
    {
        #region Private members

        /// <summary>
        /// Both locks are static, so they are shared by all instances; they guard only lazy
        /// creation, not the dictionary's own operations.
        /// </summary>
        private static readonly object _monitoredFoldersLock = new object();   // locker for monitored folders access
        private static readonly object _filtersLock = new object();   // locker for filters access
        private IDesktopConnectorServiceInternal _desktopConnectorService;
        private IPendingTasksManagerInternal PendingTasksManager;
        private readonly Melvitia.Server.WorkspaceMonitor.WorkspaceMonitor _workspaceMonitor;
        /// <summary>
        /// Created lazily by GetMonitoredFolders and keyed by normalized path, case-insensitively.
        /// </summary>
        private ConcurrentDictionary<string, MonitorFolder> _monitoredFolders;
        private readonly IAdpLogger _adpLogger;
        private readonly ILogger _logger;

        /// <summary>
        /// Fetched once and cached by GetGlobalProcessFilters; nothing here resets it.
        /// </summary>
        private GlobalProcessFilters _filters;

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the current collection of root monitored folders.
        /// </summary>
        /// <param name="createIfNull">true to create the collection if it does not in the event it was null.</param>
        /// <returns>The collection of MonitorFolder objects</returns>
        private ConcurrentDictionary<string, MonitorFolder> GetMonitoredFolders(bool createIfNull = true)
        {
            // get the current instance.
            var result = _monitoredFolders;
            // Fast path without the lock once the dictionary exists.
            if (result != null)
                return result;

            // create it if needed.
            if (!createIfNull)
                return _monitoredFolders;

            // create threadsafe.
            lock (_monitoredFoldersLock)
            {
                // recheck.
                result = _monitoredFolders;
                // Rechecked under the lock because another thread may have created the dictionary
                // after the first read; creating a second one would replace it and lose that
                // thread's entries.
                if (result != null)
                    return result;

                // create
                _monitoredFolders = new ConcurrentDictionary<string, MonitorFolder>(StringComparer.OrdinalIgnoreCase);
            }

            // return the value.
            return _monitoredFolders;
        }

        private void WorkspaceMonitor_ServiceStatusChangedEvent(object sender, Melvitia.Server.WorkspaceMonitor.FileSystemMonitorServiceStatusEventArgs e)
        {
            // With no subscribers, no event args are built; otherwise the status is copied into
            // this layer's own event args type.
            if (FileSystemMonitorServiceStatusChanged == null) 
                return;

            FileSystemMonitorServiceStatusChanged(this, new FileSystemMonitorServiceStatusEventArgs(e.Status));
        }

        /// <summary>
        /// Edited and deleted events are subscribed as well, but their handlers do nothing.
        /// </summary>
        private void Initialize()
        {
            // note we catch some exceptions here kind of late, but the following operations depend on the watcher config.
            _workspaceMonitor.FileSystemMonitorServiceStatusChanged += WorkspaceMonitor_ServiceStatusChangedEvent;
            _workspaceMonitor.FileOpening += WorkspaceMonitor_FileOpening;
            _workspaceMonitor.FolderOpening += WorkspaceMonitor_FolderOpening;
            _workspaceMonitor.FilesDeleted += WorkspaceMonitor_FilesDeleted;
            _workspaceMonitor.FilesEdited += WorkspaceMonitor_FilesEdited;
            _workspaceMonitor.FilesSaved += WorkspaceMonitor_FilesSaved;
        }

        public MelvitiaWorkspaceMonitor(IProcessManager processManager, ICoreLogger coreLogger)
        {
            _adpLogger = coreLogger?.AdpLogger;
            _logger = coreLogger?.Logger?.CreateContextLogger(Tags.WorkspaceMonitor);
            try
            {
                // Any exception from creating the monitor or subscribing is wrapped in
                // ExitException, so construction either yields a subscribed monitor or fails.
                _workspaceMonitor = new Melvitia.Server.WorkspaceMonitor.WorkspaceMonitor(ConfigurationSettings.FileActionsListBackupFile, processManager, coreLogger?.Logger, Utils.Logging.RequestLogger);
                Initialize();
            }
            catch (Exception ex)
            {
                throw new ExitException("Failure to initialize Workspace Monitoring.", ex, false);
            }
        }

        /// <summary>
        /// A provider with no WorkspaceFor is returned as is; one with WorkspaceFor and no
        /// Workspace of its own maps to WorkspaceFor; a provider that has both throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static ICoreProvider GetMainProvider(ICoreProvider provider)
        {
            if (provider.WorkspaceFor == null)
                return provider;

            // exectute on the workspace
            if (provider.Workspace == null && provider.WorkspaceFor != null)
                return provider.WorkspaceFor;

            // should never get here
            throw new ArgumentOutOfRangeException("provider");
        }

        /// <summary>
        /// Converts a provider-relative path into the full shell path that the lower-level monitor
        /// uses as its key.
        /// </summary>
        private static string ComputeFullPathForWorkspaceItem(ICoreProvider provider, string relativePath)
        {
            return DesktopConnectorService.ShellPathFromProviderRelativePath(provider, relativePath);
        }

        /// <summary>
        /// These values identify this entry point when ExecuteOpeningFolder builds external
        /// application info; it passes the OPEN index, 0.
        /// </summary>
        public static string ExternalEntryPointAbbreviaton { get { return "WM"; } }
        public static string ExternalEntryPointVersionAbbreviaton { get { return "v1"; } }
        public static int ExternalEntryPointOperationIndex_OPEN { get { return 0; } }
        public static int ExternalEntryPointOperationIndex_SAVE { get { return 1; } }
        #endregion

        #region IMelvitiaExternalIORequestsMonitor implementation

        public event EventHandler<FileSystemMonitorServiceStatusEventArgs> FileSystemMonitorServiceStatusChanged;

        /// <summary>
        /// Executes <see cref="action"/>, catching exceptions and writing them to the log along with
        /// <see cref="optionalMessage"/>. Log errors only contain <see cref="optionalMessage"/> if it is non-null.
        /// </summary>
        /// <returns>Time spent inside of <see cref="action"/></returns>
        private TimeSpan CatchAndLogException(Action action, ref Exception ex, string optionalMessage = null)
        {
            // ex is cleared first so the caller sees null on success; sw.Elapsed is read after the
            // using block, so the time covers the action whether it completes or throws.
            ex = null;
            var sw = new Stopwatch();
            using (new StopwatchStartAndStop(sw))
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception e)
                {
                    ex = e;
                    // The exception is logged and swallowed here and reaches the caller only
                    // through ex.
                    if (optionalMessage != null)
                        _logger?.Error(ex, "Unexpected error executing Pending Task: {Message}", optionalMessage);
                    else
                        _logger?.Error(ex, "Unexpected error executing Pending Task");
                }
            }
            return sw.Elapsed;
        }

        public void Start(ExecutionContext executionContext, IDesktopConnectorServiceInternal service, IPendingTasksManagerInternal pendingTasksManager)
        {
            if (executionContext == null)
                throw new ArgumentNullException("executionContext");
            if (service == null)
                throw new ArgumentNullException("service");

            // Event handlers depend on these two fields, so events that arrive before Start have
            // no service or manager to work with.
            _desktopConnectorService = service;

            PendingTasksManager = pendingTasksManager;

            // if the workspace monitor isn't running, start it.
            _workspaceMonitor.Start();

            // set initial monitored folders.
            var monitorFolders = GetMonitorFolders(executionContext, service);

            // set the initial monitored folders
            ConcurrentDictionary<string, MonitorFolder> folders = GetMonitoredFolders();

            // TryAdd keeps the first folder per normalized key, so paths that differ only in case
            // collapse into one entry.
            foreach (var folder in monitorFolders)
                folders.TryAdd(Directory.NormalizePath(folder.Path), folder);

            // The whole set is pushed, not a delta.
            _workspaceMonitor.SetMonitoredFolders(folders.Values);
        }
        /// <summary>
        /// Iterator method: nothing runs until Start enumerates it, so service calls and the
        /// exception below happen inside Start's loop.
        /// </summary>
        private static IEnumerable<MonitorFolder> GetMonitorFolders(
            ExecutionContext executionContext,
            IDesktopConnectorServiceInternal service
        )
        {
            // loop over the data sources we support monitoring for.
            foreach (var ds in service.GetDataSources(executionContext))
            {
                // get the provider.
                ICoreProvider provider = service.GetProviderById(ds.Id);

                // for now we only care about the workspace. (we don't monitor the provider path as it isn't permanent)
                ICoreProvider ws = provider.Workspace;

                // ignore null or non native file system providers
                if (ws != null &&
                    provider.VirtualFileSystemType == VirtualFileSystemType.FileServer)
                {
                    // return the root.
                    CoreItem root = ws.Root;

                    yield return new MonitorFolder(root != null
                            ? new FolderPath(root.Id)
                            : throw new InvalidOperationException(), true);
                }
            }
        }

        public void CreatePendingTasksFromStartup(ExecutionContext executionContext)
        {
            // Orphaned events found at startup are replayed as one batch, with notifications off
            // and isSave false.
            IEnumerable<FileEventInfo> filesToHandle = _workspaceMonitor.OrphanedFileSyncEvents();

            // handle the files as if we had gotten this event live.
            if (filesToHandle != null)
                ConvertFileEventsToPathsAndPendingTasks(filesToHandle, executionContext, false, false);
        }

        /// <summary>
        /// normalizedPath is set even when the lookup fails, so callers reuse it as the key; this
        /// lookup never creates the dictionary.
        /// </summary>
        private MonitorFolder GetMonitoredFolder(string folder, out string normalizedPath)
        {
            normalizedPath = Directory.NormalizePath(folder);

            // get the folders
            ConcurrentDictionary<string, MonitorFolder> folders = GetMonitoredFolders(false);
            if (folders == null)
                return null;

            // try to get it
            MonitorFolder mf;
            if (folders.TryGetValue(normalizedPath, out mf))
                return mf;

            return null;
        }

        public void AddFolderToMonitor(string folder)
        {
            if (folder == null) return;

            string normalized;
            // A folder that is already present causes no republish.
            if (GetMonitoredFolder(folder, out normalized) != null)
                return;

            ConcurrentDictionary<string, MonitorFolder> folders = GetMonitoredFolders();

            // The key is the normalized path, but the MonitorFolder keeps the caller's original
            // string; if another thread added the key first, TryAdd fails and nothing is
            // republished.
            if (folders.TryAdd(normalized, new MonitorFolder(new FolderPath(folder), true)))
                _workspaceMonitor.SetMonitoredFolders(folders.Values);
        }

        public void RemoveMonitoredFolder(string folder)
        {
            if (folder == null) return;

            string normalized;
            if (GetMonitoredFolder(folder, out normalized) == null)
                return;

            ConcurrentDictionary<string, MonitorFolder> folderMap = GetMonitoredFolders(false);
            if (folderMap == null)
            {
                // With no dictionary, the monitor's folder set is cleared.
                _workspaceMonitor.SetMonitoredFolders(Array.Empty<MonitorFolder>());
                return;
            }
            if (folderMap.TryRemove(normalized, out _))
                _workspaceMonitor.SetMonitoredFolders(folderMap.Values);
        }

        private void WorkspaceMonitor_FilesSaved(object sender, FileEventArgs e)
        {
            Exception ex = null;
            // Save events run ExecuteSync with isSave true, which also turns notifications on for
            // the pending task.
            var duration = CatchAndLogException(() => ExecuteSync(e.FileEvents, true), ref ex);
            RecordHandledWorkspaceEvent(e, duration, ex, "Save");
        }

        private void WorkspaceMonitor_FilesEdited(object sender, FileEventArgs e)
        {
            // not currently needing to act on edited files
        }

        private void WorkspaceMonitor_FilesDeleted(object sender, FileEventArgs e)
        {
            // not handling deleted files
        }

        private void WorkspaceMonitor_FileOpening(object sender, FileEventArgs e)
        {
            Exception ex = null;
            // Open events use isSave false, so their pending task sends no notifications.
            var duration = CatchAndLogException(() => ExecuteSync(e.FileEvents, false), ref ex);
            RecordHandledWorkspaceEvent(e, duration, ex, "Open");
        }

        private void WorkspaceMonitor_FolderOpening(object sender, FolderEventArgs e)
        {
            Exception ex = null;
            var duration = CatchAndLogException(() => ExecuteOpeningFolder(e.FolderEvents), ref ex);
            RecordHandledWorkspaceEventForFolder(e, duration, ex, "OpenFolder");
        }

        private void RecordHandledWorkspaceEvent(FileEventArgs e, TimeSpan duration, Exception ex, string eventName)
        {
            // An empty batch records nothing; otherwise one request-log entry is written per
            // event, all sharing the batch's duration and exception, and one ADP command uses the
            // first event's AdpProcessId.
            if (e.FileEvents.Any())
            {
                var commandName = "MelvitiaWorkspaceMonitor." + eventName;
                foreach (var fileEvent in e.FileEvents)
                    Utils.Logging.RequestLogger?.Incoming("CoreWSMonitor", commandName, duration, ex, fileEvent.ProcessId);

                _adpLogger?.Command(commandName, "CoreWSMonitor",
                    adpProcessId: e.FileEvents[0].AdpProcessId);
            }
        }

        private void RecordHandledWorkspaceEventForFolder(FolderEventArgs e, TimeSpan duration, Exception ex, string eventName)
        {
            // Same recording as for file events, applied to folder events.
            if (e.FolderEvents.Any())
            {
                var commandName = "MelvitiaWorkspaceMonitor." + eventName;
                foreach (var folderEvent in e.FolderEvents)
                    Utils.Logging.RequestLogger?.Incoming("CoreWSMonitor", commandName, duration, ex, folderEvent.ProcessId);

                _adpLogger?.Command(commandName, "CoreWSMonitor",
                    adpProcessId: e.FolderEvents[0].AdpProcessId);
            }
        }

        internal void Stop()
        {
            // The monitor is stopped and its folder set emptied, but the local dictionary keeps
            // its entries, so a later Start pushes them again along with the new workspace roots.
            _workspaceMonitor.Stop();
            _workspaceMonitor.SetMonitoredFolders(new List<MonitorFolder>());
        }

        public bool IsFileOpened(ICoreProvider provider, string relativePath)
        {
            // The provider is used as given here; FileIncludedInSyncOpen and PrepareFileForOpen
            // first map it through GetMainProvider.
            string fullPath = ComputeFullPathForWorkspaceItem(provider, relativePath);
            bool isOpen = _workspaceMonitor.IsFileOpened(fullPath);
            return isOpen;
        }

        public bool IsChildOpen(ICoreProvider provider, string folderRelativePath)
        {
            string folderFullPath = ComputeFullPathForWorkspaceItem(provider, folderRelativePath);
            bool isOpen = _workspaceMonitor.IsChildOpened(folderFullPath);
            return isOpen;
        }

        public bool IsFileMonitored(ICoreProvider provider, string relativePath)
        {
            string fullPath = ComputeFullPathForWorkspaceItem(provider, relativePath);
            bool isMonitored = _workspaceMonitor.IsFileMonitored(fullPath);
            return isMonitored;
        }

        public bool IsChildMonitored(ICoreProvider provider, string folderRelativePath)
        {
            string folderFullPath = ComputeFullPathForWorkspaceItem(provider, folderRelativePath);
            bool hasMonitoredChild = _workspaceMonitor.IsChildMonitored(folderFullPath);
            return hasMonitoredChild;
        }

        public void FileIncludedInSyncOpen(ICoreProvider provider, string relativePath, int processId)
        {
            // The path is built from the main provider, so an item of a workspace provider
            // resolves through the provider it belongs to.
            string fullPath = ComputeFullPathForWorkspaceItem(GetMainProvider(provider), relativePath);
            _workspaceMonitor.FileIncludedInSyncOpen(fullPath, processId);
        }

        public void PrepareFileForOpen(ICoreProvider provider, string relativePath)
        {
            _logger?.Info("File was Prepared For Open: {RelativePath}", relativePath);
            string normalized = ComputeFullPathForWorkspaceItem(GetMainProvider(provider), relativePath);
            _workspaceMonitor.PrepareFilesForOpen([normalized]);
        }

        public void PrepareFileForOpen(ICoreProvider provider, IEnumerable<string> relativePaths)
        {
            // relativePaths is enumerated more than once (Count, the log pair, then Select); a
            // lazy sequence is re-run each time.
            _logger?.Info(
                [KeyValuePairUtils.CreateStringPair("RelativePaths", relativePaths)],
                "{NumFiles} Files were Prepared For Open", relativePaths.Count());
            ICoreProvider mainProvider = GetMainProvider(provider);
            // The Select is deferred until ToArray, so each path is converted once, just before
            // the monitor call.
            var fullPaths = relativePaths.Select(p => ComputeFullPathForWorkspaceItem(mainProvider, p));

            _workspaceMonitor.PrepareFilesForOpen(fullPaths.ToArray());
        }

        /// <summary>
        /// Double-checked caching, as with the folder dictionary; if the monitor returns null, each
        /// later call queries it again under the lock.
        /// </summary>
        public GlobalProcessFilters GetGlobalProcessFilters()
        {
            // return the cached value.
            if (_filters != null)
                return _filters;

            // query threadsafe
            lock (_filtersLock)
            {
                if (_filters != null)
                    return _filters;

                _filters = _workspaceMonitor.GetGlobalProcessFilters();
            }
            return _filters;
        }
        #endregion

        #region Helper types

        // class for accumulating information while converting file events (resulting from user checkouts, etc)
        //   to pending task groups
        internal class PathsAndPendingTasks
        {
            // the list of actual relative paths that we need to process
            // <<provider id> <relative path <file event info> >
            public Dictionary<Guid, Dictionary<RelativePath, FileEventInfo>> PathsByProvider { get; set; }

            // the pending tasks (grouped by provider id)
            public Dictionary<Guid, WorkspaceMonitorPendingTaskGroupedByProvider> PendingTasksByProviderId { get; set; }
        }

        #endregion

        #region Pending tasks helpers

        /// <summary>
        /// Null input throws and an empty batch does nothing; otherwise all events go into one
        /// pending task with Guid.Empty as its id.
        /// </summary>
        private void ConvertFileEventsToPathsAndPendingTasks(
            IEnumerable<FileEventInfo> fileEvents,
            ExecutionContext serviceExecutionContext, bool sendNotifications,
            bool isSave)
        {
            if (fileEvents == null)
                throw new ArgumentNullException("fileEvents");

            if (!fileEvents.Any()) return;

            var pt = new WorkspaceMonitorPendingTask(
                    _desktopConnectorService,
                    PendingTasksManager,
                    Guid.Empty,
                    fileEvents,
                    isSave)
                { SendNotifications = sendNotifications };

            // The task is queued against the context's parent window handle; ExecuteSync supplies
            // a freshly created context, so the handle is whatever that context holds by default.
            PendingTasksManager.AddPendingTask(serviceExecutionContext.ParentWindowHandle, pt);
        }
        #endregion

        #region Handling the work required by external requests - Synchronous

        /// <summary>
        /// Creates a pending task to process the file event (if the user is the same person as the owner of the workspace)
        /// </summary>
        /// <param name="fileEvents">the file event</param>
        /// <param name="isSave">Whether the event came from a save event</param>
        public void ExecuteSync(
            IList<FileEventInfo> fileEvents,
            bool isSave)
        {
            if (fileEvents == null)
                throw new ArgumentNullException("fileEvents");

            var serviceExecutionContext = new ExecutionContext();

            // convert the file events into paths to sync.
            ConvertFileEventsToPathsAndPendingTasks(fileEvents, serviceExecutionContext, isSave, isSave);
        }

        #endregion

        #region Handle Opening Folders

        public void ExecuteOpeningFolder(IList<FolderEventInfo> folderEvents)
        {
            if (folderEvents == null)
                throw new ArgumentNullException("folderEvents");

            // One context is shared by all events in the batch; the handler overwrites
            // ExternalApplicationId for each event.
            var serviceExecutionContext = new ExecutionContext();

            foreach (FolderEventInfo folderEvent in folderEvents)
            {
                // The process id is resolved to application information tagged with this entry
                // point's abbreviation, version and OPEN index.
                CoreExecutionContext.ExternalApplicationInfo eeApp = CoreExecutionContext.CreateExternalApplicationInfo(
                    _desktopConnectorService.GetProcessInformation(folderEvent.ProcessId),
                    ExternalEntryPointAbbreviaton,
                    ExternalEntryPointVersionAbbreviaton,
                    ExternalEntryPointOperationIndex_OPEN);

                // Only an application name equal, ignoring case, to the literal checked here is
                // handled; all other folder events are ignored.
                if (eeApp.ExternalApplicationName.Equals("pmill", StringComparison.OrdinalIgnoreCase))
                    PowerMill_FolderOpeningHandler(serviceExecutionContext, folderEvent, eeApp);
            }
        }
        #endregion

        public IWorkspaceMonitor WorkspaceMonitor => _workspaceMonitor;

        private void PowerMill_FolderOpeningHandler(
            ExecutionContext serviceExecutionContext,
            FolderEventInfo folderEvent,
            CoreExecutionContext.ExternalApplicationInfo info)
        {
            string folder = folderEvent.FolderPath;

            // update the process id in the context
            serviceExecutionContext.ExternalApplicationId = folderEvent.ProcessId;

            // No service, or a folder that maps to no workspace provider, means nothing is
            // prepared.
            ICoreProvider provider = _desktopConnectorService?.GetProviderByWorkspaceFullPath(folder);
            if (provider != null)
            {
                // for now, create a default context.

                var exCtxt = new CoreExecutionContext(IntPtr.Zero, Guid.NewGuid(), info, null);

                // the folder opened is for the workspace, get the provider item from the root folder opened.
                var folderRelativePath = new RelativePath(Directory.RelativePathFromFullPath(provider.Workspace.Root.Id, folder));
                // The opened folder's path is made relative to the workspace root id so that it
                // can be looked up on the provider.
                string relative = folderRelativePath.Value;
                IDictionary<string, CoreItem> items = provider.GetItemsByPaths(exCtxt, new List<string> { relative });

                if (items.Any())
                {
                    // A non-empty result is indexed with the same relative string that was
                    // requested.
                    CoreItem ci = items[relative];

                    // only the direct children of the folder opened are retrieved.
                    IEnumerable<CoreItem> children = provider.GetChildren(exCtxt, ci, false);

                    // The filter keeps direct children that exist on the provider, are not yet in
                    // the workspace, are downloadable, are not containers, and have names ending
                    // with the project extension checked here, ignoring case.
                    HostRelativePath[] allRelativePaths = children
                        .Where(i => !i.ProviderItem.IsNull &&
                                    i.WorkspaceItem.IsNull &&
                                    i.IsDownloadable &&
                                    !i.IsContainer &&
                                    i.Name.EndsWith(".pmlprj", StringComparison.OrdinalIgnoreCase)
                               )
                        .Select(i => i.ProviderItem.RelativePath)
                        .ToArray();

                    // Each path goes through the single-path overload, so each file gets its own
                    // log line and its own monitor call.
                    foreach (HostRelativePath relativePath in allRelativePaths)
                        PrepareFileForOpen(provider, (string)relativePath);
                }
            }
        }
    }
}
