using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Configuration;
using Melvitia.Common.Utilities.Net;
using Melvitia.Core;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.WorkspaceMonitor;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using RelativePath = Autodesk.Common.IO.RelativePath;
using ILogger = Autodesk.Common.Logging.ILogger;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core {

    internal class ConnectivityManager : IConnectivityManager {

        private readonly Melvitia.Core.IUserSettings _userSettings;
        private readonly CreatableDriveNotifier _creatableDriveNotifier;
        private readonly ILogger? _logger;
        private readonly Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorLoader? _connectorLoader;
        private readonly TimeSpan DefaultOfflineAccessPeriod = new TimeSpan(72, 0, 0);

        public ConnectivityManager(
            Melvitia.Core.IUserSettings userSettings,
            CreatableDriveNotifier creatableDriveNotifier,
            Melvitia.Common.Contracts.Interfaces.IDataSourceConnectorLoader? connectorLoader
        ) {
            if (userSettings == null) {
                throw new ArgumentNullException(nameof(userSettings));
            }
            if (creatableDriveNotifier == null) {
                throw new ArgumentNullException(nameof(creatableDriveNotifier));
            }
            _userSettings = userSettings;
            _creatableDriveNotifier = creatableDriveNotifier;
            _connectorLoader = connectorLoader;
            _logger = Logging.Logger?.CreateContextLogger(Tags.ConnectivityManager);
        }

#region IConnectivityManager
        sealed internal class SystemTransitionContext : IDisposable {
            readonly ConnectivityManager _conMgr;
            public SystemTransitionContext(ConnectivityManager conMgr, string tooltip) {
                _conMgr = conMgr;
                _conMgr.SystemTransition?.Invoke(this, new SystemTransitionEventArgs(true, tooltip));
            }

            public void Dispose() {
                _conMgr?.SystemTransition?.Invoke(this, new SystemTransitionEventArgs(false, null!));
            }
        }

        public IDisposable EnterSystemTransitionContext(string tooltip) {
            return new SystemTransitionContext(this, tooltip);
        }

        /// <summary>
        /// Indicates that the connectivity manager should perform a transition to the <see cref="ConnectivityState.Online"/> state.
        /// It will evaluate offline changes done to the data sources and generate the required <see cref="PendingTask"/>s to have them processed by the online provider.
        /// Furthermore, it will unload the current offline data sources and load the online data sources in a new data source manager.
        /// </summary>
        /// <param name="executionContext">Indicates the context of the execution.</param>
        /// <param name="service">The connector backing this transition.</param>
        /// <param name="facilities">The facilities.</param>
        /// <param name="dataSourceManager">The DataSourceManager currently being used.</param>
        /// <param name="setDataSourceManager">A function to set the new DataSourceManager.</param>
        /// <param name="getDataSourcesFunc">A function to retrieve DataSources configured on this computer.</param>
        public async Task GoOnlineAsync(
            ExecutionContext executionContext,
            DesktopConnectorService service,
            IFacilities facilities,
            IDataSourceManager dataSourceManager,
            Action<IDataSourceManager> setDataSourceManager,
            Func<ExecutionContext, IEnumerable<DataSourceInstance>> getDataSourcesFunc) {
            // Already online returns without raising ConnectivityStateChanged or touching
            // IsForcedOffline.
            if (ConnectivityState == ConnectivityState.Online)
                return;

            // The transition context raises SystemTransition with true on entry and false on
            // dispose, so listeners see the busy state end even if a step below throws.
            using (EnterSystemTransitionContext(Resources.PreparingForOnline)) {
                MergeLoggers(executionContext)?.Log(LogType.Warning, $"Transitioning to {nameof(ConnectivityState.Online)} connectivity state.");

                // Changes must be computed against the old offline data source manager, before it
                // is unloaded further down.
                var (coreProviderToChangedRelativePathsMap, coreProviderToChangedRelativeFoldersPathsMap) =
                await Task.Run(() => {
                    return ComputeChanges(facilities, dataSourceManager);
                }).ConfigureAwait(false);

                // Pending tasks are only queued here; they are applied after the online providers
                // are loaded, so nothing runs against the unloaded manager.
                var pendingTaskAdded = await Task.Run(() => {
                    return CreatePendingTasks(service, facilities, coreProviderToChangedRelativePathsMap, coreProviderToChangedRelativeFoldersPathsMap);
                }).ConfigureAwait(false);

                #region SessionConnectivityState Changes
                // The connectivity state is changed at this point to avoid the origin data source to check for changes during the unloading and loading of the new connectivity
                // The change will cause providers to perform operations that are supposed to be silent:
                // 1. Since the online network operation probably fails, an offline operation will be evaluated which will cause a computation of changes to be evaluated resulting on the same computation as above.
                // 2. Since this computation assumes no changes, computing them will cause matching items between the two data source to be tagged as 'clean' to avoid further computation.
                OfflineStartTime = DateTime.MaxValue;
                #endregion
                // Unload first, then flip the persisted state, so the load below builds providers
                // for the new state.
                await UnloadProvidersAsync(dataSourceManager).ConfigureAwait(false);
                ConnectivityState = ConnectivityState.Online;
                IsForcedOffline = false;

                await LoadProvidersAsync(executionContext, facilities, setDataSourceManager).ConfigureAwait(false);

                // ApplyAutoPendingTasks only runs when at least one file or folder task was
                // queued.
                if (pendingTaskAdded) {
                    facilities.PendingTasksManager.ApplyAutoPendingTasks(IntPtr.Zero);
                }
            }
            // Raised outside the transition context, so listeners learn of the new state after the
            // busy notification has ended; it is also raised when already online returns early?
            // No: the early return skips it.
            ConnectivityStateChanged?.Invoke(this, new ConnectivityStateChangedEventArgs(ConnectivityState, IsForcedOffline));
        }

        /// <summary>
        /// Writes one structured warning carrying the offline times and period, plus a tray event;
        /// the logger part is skipped when either logger is null.
        /// </summary>
        private void LogOfflineEvent(
            ExecutionContext executionContext,
            bool forced,
            string reason,
            string message
            ) {
            MergeLoggers(executionContext)?.Log(
                LogType.Warning,
                Tags.EventLog,
                new KeyValuePair<string, string>[] {
                    KeyValuePairUtils.CreateStringPair("IsForced", forced),
                    KeyValuePairUtils.CreateStringPair("Reason", reason),
                    KeyValuePairUtils.CreateStringPair("OfflineStartTime", OfflineStartTime),
                    KeyValuePairUtils.CreateStringPair("OldestItemAvailableTime", OfflineItemsAccessibleTime),
                    KeyValuePairUtils.CreateStringPair("OfflineAccessPeriod", OfflineAccessPeriod)
                },
                message);
            Logging.AdpLogger?.TrayGoingOffline(forced, reason);
        }

        /// <summary>
        /// Indicates that the connectivity manager should perform a transition to the <see cref="ConnectivityState.Offline"/> state.
        /// It will unload the current online data sources and load the offline data sources in a new data source manager.
        /// </summary>
        /// <param name="executionContext">Indicates the context of the execution.</param>
        /// <param name="forced">Indicates that the coach is unable to be connected deliberately by the user.</param>
        /// <param name="reason">Indicates the reason for going to offline mode.</param>
        /// <param name="facilities">The facilities.</param>
        /// <param name="dataSourceManager">The DataSourceManager currently being used.</param>
        /// <param name="setDataSourceManager">A function to set the new DataSourceManager.</param>
        /// <param name="getDataSourcesFunc">A function to retrieve DataSources configured on this computer.</param>
        public async Task GoOfflineAsync(
            ExecutionContext executionContext,
            bool forced,
            string reason,
            IFacilities facilities,
            IDataSourceManager dataSourceManager,
            Action<IDataSourceManager> setDataSourceManager,
            Func<ExecutionContext, IEnumerable<DataSourceInstance>> getDataSourcesFunc) {
            // In the case the connector is already offline we will simply update the IsForcedOffline property
            if (ConnectivityState == ConnectivityState.Offline) {
                if (!IsForcedOffline && forced)
                    LogOfflineEvent(
                        executionContext,
                        true, // Force to offline
                        reason,
                        $"Transitioning from an {nameof(ConnectivityState.Offline)} to a Forced {nameof(ConnectivityState.Offline)} State"
                        );
                IsForcedOffline = forced;
            } else {
                using (EnterSystemTransitionContext(Resources.PreparingForOffline)) {
                    // The start time is set before logging so the logged OfflineStartTime and
                    // OldestItemAvailableTime reflect this transition.
                    OfflineStartTime = DateTime.Now;

                    LogOfflineEvent(
                        executionContext,
                        forced,
                        reason,
                        $"Transitioning to {nameof(ConnectivityState.Offline)} connectivity state."
                        );

                    // Same order as going online: unload, persist the new state and forced flag,
                    // then load providers for that state.
                    await UnloadProvidersAsync(dataSourceManager).ConfigureAwait(false);
                    ConnectivityState = ConnectivityState.Offline;
                    IsForcedOffline = forced;
                    await LoadProvidersAsync(executionContext, facilities, setDataSourceManager).ConfigureAwait(false);
                }
            }
            ConnectivityStateChanged?.Invoke(this, new ConnectivityStateChangedEventArgs(ConnectivityState, IsForcedOffline));
        }

        /// <summary>
        /// Merges the logger of the execution context with the logger of the connectivity manager.
        /// If either logger is null, no logger is returned.
        /// </summary>
        /// <param name="executionContext">The context to merge.</param>
        private ILogger? MergeLoggers(ExecutionContext? executionContext) {
            var otherLogger = executionContext?.Logger;
            // Returns null rather than a single logger, so callers use ?. and log nothing unless
            // both exist.
            if (_logger == null || otherLogger == null)
                return null;
            return _logger.MergeLoggers(otherLogger);
        }

        /// <summary>
        /// Indicates the state of the connectivity manager.
        /// </summary>
        public ConnectivityState ConnectivityState {
            get {
                return _userSettings.ConnectivityState;
            }
            private set {
                _userSettings.ConnectivityState = value;
            }
        }

        /// <summary>
        /// If the value is true, the connectivity state cannot go to online until the
        /// Forced Offline state is cleared.
        /// </summary>
        public bool IsForcedOffline {
            get {
                return _userSettings.IsForcedOffline;
            }
            private set {
                _userSettings.IsForcedOffline = value;
            }
        }

        /// <summary>
        /// Indicates the time at which the offline access period started. It will be grater than now if the coach is online.
        /// It uses local time convention to avoid having to convert it in GUI code.
        /// The source of truth is stored as <see cref="DateTime.Kind"/><see cref="DateTimeKind.Utc"/> and converted to
        /// local time on the way out.
        /// </summary>
        public DateTime OfflineStartTime {
            // Stored as UTC and converted on read; DateTime.MaxValue round-trips through both
            // conversions as used when going online.
            get {
                return this._userSettings.OfflineStartTimeUtc.ToLocalTime();
            }
            private set {
                this._userSettings.OfflineStartTimeUtc = value.ToUniversalTime();
            }
        }

        /// <summary>
        /// Indicates the amount of time the coach will keep in the offline state before stopping file synchronization.
        /// It is commonly used to compute <see cref="OfflineItemsAccessibleTime"/>.
        /// </summary>
        public TimeSpan OfflineAccessPeriod {
            get {
                // A configured app setting overrides the 72 hour default; otherwise 72 hours is
                // used.
                if (ExeConfigurationManager.TryGetAppSetting(Utils.ConfigurationSettings.Keys.OfflineAccessPeriod, out TimeSpan offlineAccessPeriodTimeSpan)) {
                    return offlineAccessPeriodTimeSpan;
                }
                return DefaultOfflineAccessPeriod;
            }
        }

        /// <summary>
        /// Indicates the amount of time the coach will keep in the offline state before stopping file synchronization.
        /// Item edited before this time should be synchronized back to the vault.
        /// </summary>
        public DateTime OfflineItemsAccessibleTime {
            // Example: offline since 10:00 with a 72 hour period gives 10:00 three days earlier.
            // Online always yields MaxValue.
            get {
                if (ConnectivityState == ConnectivityState.Online)
                    return DateTime.MaxValue;
                return OfflineStartTime.Subtract(OfflineAccessPeriod);
            }
        }

        /// <inheritdoc/>
        public event EventHandler<ConnectivityStateChangedEventArgs> ConnectivityStateChanged;

        /// <inheritdoc/>
        public event EventHandler<SystemTransitionEventArgs>? SystemTransition;
#endregion

        /// <summary>
        /// Computes the item changes for all data sources.
        /// </summary>
        /// <param name="facilities">The service facilities.</param>
        /// <param name="dataSourceManager">The data source manager to use to configure the connectors.</param>
        private static (Dictionary<ICoreProvider, IEnumerable<RelativePath>>, Dictionary<ICoreProvider, IEnumerable<RelativePath>>) ComputeChanges(IFacilities facilities, IDataSourceManager dataSourceManager)
        {
            // The global process filters should indicate which changes should be considered for computation.
            GlobalProcessFilters filters = facilities.MelvitiaWorkspaceMonitor.GetGlobalProcessFilters();

            Dictionary<ICoreProvider, IEnumerable<RelativePath>> coreProviderToChangedRelativeFilesPathsMap = new Dictionary<ICoreProvider, IEnumerable<RelativePath>>();
            Dictionary<ICoreProvider, IEnumerable<RelativePath>> coreProviderToChangedRelativeFoldersPathsMap = new Dictionary<ICoreProvider, IEnumerable<RelativePath>>();
            Dictionary<ICoreProvider, IEnumerable<KeyValuePair<RelativePath, Exception>>> coreProviderToChangedRelativePathExceptionMap = new Dictionary<ICoreProvider, IEnumerable<KeyValuePair<RelativePath, Exception>>>();
            // Providers that are not offline drive data sources get no map entry at all, so
            // callers see only drive providers.
            foreach (var coreProvider in dataSourceManager.ProviderInstances) {
                // We will only trigger computation for drive data sources since others could have never been modified (items are only in read only mode with no destination to write).
                if (coreProvider.IsOfflineDriveDataSource()) {
                    // A fresh context with a null argument is used per provider; the execution
                    // context of the caller is not passed in.
                    var coreExecutionContext = new CoreExecutionContext(null);

                    var offlineComputedChanges = coreProvider.OfflineProviderComputeChangesWhileOffline(coreExecutionContext);

                    // Paths are copied into RelativePath and filtered into a materialized list, so
                    // later Any() calls do not rerun the provider query.
                    coreProviderToChangedRelativeFilesPathsMap[coreProvider] = GetFilteredRelativePaths(filters, offlineComputedChanges.RelativePaths.Select(p => new RelativePath(p.Value)));
                    coreProviderToChangedRelativeFoldersPathsMap[coreProvider] = GetFilteredRelativePaths(filters, offlineComputedChanges.RelativeFoldersPaths.Select(p => new RelativePath(p.Value)));
                    // Per-path exceptions are collected but not returned by this method.
                    coreProviderToChangedRelativePathExceptionMap[coreProvider] = offlineComputedChanges.Exceptions.Select(e => new KeyValuePair<RelativePath, Exception>(new RelativePath(e.RelativePath.Value), e.Exception));
                }
            }

            return (coreProviderToChangedRelativeFilesPathsMap, coreProviderToChangedRelativeFoldersPathsMap);
        }

        /// <summary>
        /// Creates the pending tasks based on the changed paths.
        /// </summary>
        /// <param name="service">The <see cref="DesktopConnectorService "/> to use.</param>
        /// <param name="facilities">The service facilities.</param>
        /// <param name="coreProviderToChangedRelativeFilesPathsMap">The changed files for each provider.</param>
        /// <param name="coreProviderToChangedRelativeFoldersPathsMap">The changed folders for each provider.</param>
        private static bool CreatePendingTasks(DesktopConnectorService service, IFacilities facilities, IDictionary<ICoreProvider, IEnumerable<RelativePath>> coreProviderToChangedRelativeFilesPathsMap, IDictionary<ICoreProvider, IEnumerable<RelativePath>> coreProviderToChangedRelativeFoldersPathsMap) {
            // We lookup for pending tasks changes and add the corresponding pending tasks
            bool pendingTaskAdded = false;

            // We start by creating pending tasks for files changes.
            foreach (var pair in coreProviderToChangedRelativeFilesPathsMap) {
                // Providers with an empty change list get no task, and one task is made per
                // provider holding all its paths.
                if (pair.Value.Any()) {
                    var pendingTask = new ComputedOfflineChangesPendingTask(service, facilities.PendingTasksManager, pair.Key.Id);
                    pendingTask.SetChangedFiles(pair.Value);
                    pendingTask.PendingTasksManager.AddPendingTask(IntPtr.Zero, pendingTask);
                    pendingTaskAdded = true;
                }
            }

            // Then we make pending tasks for changed folders.
            foreach (var pair in coreProviderToChangedRelativeFoldersPathsMap) {
                if (pair.Value.Any()) {
                    var pendingTask = new ComputedOfflineFoldersChangesPendingTask(service, facilities.PendingTasksManager, pair.Key.Id);
                    pendingTask.SetChangedFolders(pair.Value);
                    pendingTask.PendingTasksManager.AddPendingTask(IntPtr.Zero, pendingTask);
                    pendingTaskAdded = true;
                }
            }

            return pendingTaskAdded;
        }

        private async Task UnloadProvidersAsync(IDataSourceManager dataSourceManager) {
            // onlyStopServices false requests a full shutdown, after which the notifier's drive
            // list is cleared to match.
            await dataSourceManager.ShutdownAsync(sessionEnding: false).ConfigureAwait(false);
            _creatableDriveNotifier.ClearDrives();
        }

        private async Task LoadProvidersAsync(ExecutionContext executionContext, IFacilities facilities, Action<IDataSourceManager> setDataSourceManager) {
            // The new manager is published through the callback before drives are mounted, so
            // mounting works against the new instance.
            var dataSourceManager = await DataSourceManager.
                CreateAsync(executionContext.ToCoreExecutionContext(facilities.ProcessManager, null), facilities, _connectorLoader)
                .ConfigureAwait(false);
            setDataSourceManager.Invoke(dataSourceManager);

            var driveMounter = facilities.DriveMounter;
            // Throws when the facility has no drive mounter instead of skipping the mount.
            ExceptionUtils.GetNonNullOrThrow(driveMounter, nameof(driveMounter), nameof(LoadProvidersAsync));
            await driveMounter.MountDriveConfigurationsAsync().ConfigureAwait(false);

            // Fixed drives are refreshed only after the drive configurations are mounted.
            await dataSourceManager.RefreshFixedDrivesAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Filters relative paths based on the authorized (and non authorized) syntax available.
        /// </summary>
        /// <param name="filters">The current filters.</param>
        /// <param name="relativePaths">The relative paths to filter.</param>
        private static IEnumerable<RelativePath> GetFilteredRelativePaths(GlobalProcessFilters filters, IEnumerable<RelativePath> relativePaths) {
            var filteredRelativePaths = new List<RelativePath>();
            foreach (var relativePath in relativePaths) {
                var extension = Path.GetExtension(relativePath);

                // Do not allow a file to get through with no extension if only drawing extensions are authorized
                if (!filters.AllowFilesWithoutExtension && string.IsNullOrEmpty(extension))
                    continue;

                // If the extension is not inside the restricted list
                if (filters.FileExtensions.Contains(Path.GetExtension(relativePath)))
                    continue;

                var filename = Path.GetFileName(relativePath);

                // If the file's name is inside the restricted list
                if (filters.FileNames.Contains(filename, StringComparer.OrdinalIgnoreCase))
                    continue;

                // If the file's name contains any of the substrings on the restricted list
                if (filters.FileNameContains.Any(filename.Contains))
                    continue;

                // If the file's folder names are inside the restricted list
                var directories = Path.GetDirectoryName(relativePath).Split(Path.DirectorySeparatorChar);
                // Paths surviving every filter are kept; the rest are dropped without logging.
                if (filters.PathContains.Intersect(directories).Any())
                    continue;

                filteredRelativePaths.Add(relativePath);
            }
            return filteredRelativePaths;
        }
    }
}
