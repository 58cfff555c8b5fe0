/*
 * Starts, queries and stops a group of desktop background services: it creates the workspace
 * directory, ensures a required Windows service runs, builds the connectivity manager, workspace
 * monitor, data-source connector service, automation service and pending-task manager in a fixed
 * dependency order, and then measures workspace disk use in the background. StartAsync must be
 * awaited before most other members are used. Fields filled during start are null until then, and
 * StopAsync clears most of them again. Accessors either throw a lifecycle-aware message or fall
 * back to an empty or neutral result when a service is missing. Known startup failures are turned
 * into a user message and an ExitException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddIns.Host.Maf;
using Melvitia.Branding;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.FeatureFlags;
using Melvitia.Common.Utilities.Net;
using Melvitia.Common.Utilities.Threading;
using Melvitia.Common.Utilities.Win32;
using Melvitia.Core;
using Melvitia.Core.JobProcessor;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Server.Core.Diagnostics;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.AutomationService;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.Utils.LoggingInterfaces;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.Server.WorkspaceMonitor.Exceptions;
using Melvitia.VirtualFileSystem.Contracts;
using Newtonsoft.Json.Linq;
using Environment = System.Environment;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;
using IPendingTasksManager = Melvitia.Server.Core.PendingTasks.IPendingTasksManager;
using ILogger = Autodesk.Common.Logging.ILogger;
using ConnectivityState = Melvitia.Common.Utilities.Net.ConnectivityState;
using LogType = Autodesk.Common.Logging.LogType;
using FileSystemMonitorServiceStatusEventArgs = Melvitia.Server.Core.WorkspaceMonitor.FileSystemMonitorServiceStatusEventArgs;
using FileSystemMonitor.Service.Sdk;
using Autodesk.Extensions.OpenTracing;
using DesktopConnector.Automation.Sdk.Server;

namespace Melvitia.Server.Core.Service
{
    /// <summary>
    /// Handles the Start and Stop of the Melvitia Services.
    /// </summary>
    internal sealed class MelvitiaServices : IMelvitiaServices
    {

        #region "Private Members" 
        /// <summary>
        /// Dependencies injected by the constructor; these never change after construction.
        /// </summary>
        private readonly IUserSettings _userSettings;
        private readonly IFileSystem _fileSystem;
        private readonly IFacilitiesFactory _facilitiesFactory;
        private readonly IChangeWorkspaceStartupPresenter _changeWorkspaceStartupPresenter;
        private readonly IMoveLeftoverWorkspacePresenter _moveLeftoverWorkspacePresenter;
        private readonly ICoreLogger _coreLogger;
        private readonly IMelvitiaServicesFactory _melvitiaServicesFactory;
        private readonly CreatableDriveNotifier _driveNotifier;
        private readonly IPendingTasksManagerInternal _pendingTasksManager;
        private readonly IConnectivityManagerFactory _connectivityManagerFactory;
        private readonly IMelvitiaWorkspaceMonitorFactory _workspaceMonitorFactory;
        private readonly IFileSystemMonitorConfigurationUpdaterFactory _fsmConfigUpdaterFactory;
        private readonly IPendingTaskTestWatcherFactory _pendingTaskTestWatcherFactory;
        private readonly IAdminServicesUtilities _adminServicesUtilities;
        private readonly IAutomationServiceHost _automationServiceHost;
        private readonly IAutomationServer _automationServer;
        /// <summary>
        /// Mutable state created during StartInternalAsync and released in StopAsync; each stays
        /// null if startup failed before reaching its step.
        /// </summary>
        private IDesktopConnectorServiceInternal _desktopConnectorServiceInternal;
        private IAutomationService _automationService;
        private IMelvitiaWorkspaceMonitor _melvitiaWorkspaceMonitor;
        private IFileSystemMonitorConfigurationUpdater _fsmServiceConfigUpdater;
        private IConnectivityManager _connectivityManager;
        /// <summary>
        /// Copied from the core logger partway through startup, so it is null before that point;
        /// every use goes through a null-conditional call.
        /// </summary>
        private ILogger _logger;
        private IPendingTaskTestWatcher _pendingTaskTestWatcher;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Only stores its arguments; nothing is created or started until StartAsync runs.
        /// </summary>
        public MelvitiaServices(
            IAnalytics analytics,
            IOpenTracer openTracer,
            IWorkspaceLocationManager workspaceManager,
            IJobProcessor jobProcessor,
            IInteractive interactiveHandler,
            IUserSettings userSettings,
            IFileSystem fileSystem,
            IFacilitiesFactory facilitiesFactory,
            IChangeWorkspaceStartupPresenter changeWorkspaceStartupPresenter,
            IMoveLeftoverWorkspacePresenter moveLeftoverWorkspacePresenter,
            ICoreLogger coreLogger,
            IMelvitiaServicesFactory melvitiaServicesFactory,
            CreatableDriveNotifier creatableDriveNotifier,
            IPendingTasksManagerInternal pendingTasksManager,
            IConnectivityManagerFactory connectivityManagerFactory,
            IMelvitiaWorkspaceMonitorFactory melvitiaWorkspaceMonitorFactory,
            IFileSystemMonitorConfigurationUpdaterFactory fsmConfigUpdaterFactory,
            IPendingTaskTestWatcherFactory pendingTaskTestWatcherFactory,
            IAdminServicesUtilities adminServicesUtilities,
            IAutomationServiceHost automationServiceHost,
            IAutomationServer automationServer)
        {
            _userSettings = userSettings;
            _fileSystem = fileSystem;
            _facilitiesFactory = facilitiesFactory;
            _changeWorkspaceStartupPresenter = changeWorkspaceStartupPresenter;
            _moveLeftoverWorkspacePresenter = moveLeftoverWorkspacePresenter;
            _coreLogger = coreLogger;
            _melvitiaServicesFactory = melvitiaServicesFactory;
            _driveNotifier = creatableDriveNotifier;
            _pendingTasksManager = pendingTasksManager;
            _connectivityManagerFactory = connectivityManagerFactory;
            _workspaceMonitorFactory = melvitiaWorkspaceMonitorFactory;
            _fsmConfigUpdaterFactory = fsmConfigUpdaterFactory;
            _pendingTaskTestWatcherFactory = pendingTaskTestWatcherFactory;
            _adminServicesUtilities = adminServicesUtilities;
            _automationServiceHost = automationServiceHost;
            _automationServer = automationServer;

            JobProcessor = jobProcessor;
            Analytics = analytics;
            OpenTracer = openTracer;
            WorkspaceManager = workspaceManager;
            InteractiveHandler = interactiveHandler;
        }

        public IPendingTasksManager PendingTasksManager => _pendingTasksManager;

        public ICreatableDriveNotifier CreatableDriveNotifier => _driveNotifier;
        public IJobProcessor JobProcessor { get; }
        public IDesktopConnectorService DesktopConnectorService => DesktopConnectorServiceInternal;

        public IAnalytics Analytics { get; }

        public IOpenTracer OpenTracer { get; }

        public IWorkspaceLocationManager WorkspaceManager { get; }
        public IInteractive InteractiveHandler { get; }
        /// <summary>
        /// Throws with a lifecycle hint instead of returning null when the automation service was
        /// never started.
        /// </summary>
        public IAutomationService AutomationService => GetNonNullOrThrowWithCustomMessage(_automationService, nameof(_automationService));

        /// <summary>
        /// Members that need the connector go through this accessor and throw before start; members
        /// that read the field directly return an empty result instead.
        /// </summary>
        private IDesktopConnectorServiceInternal DesktopConnectorServiceInternal => GetNonNullOrThrowWithCustomMessage(_desktopConnectorServiceInternal, nameof(_desktopConnectorServiceInternal));

        private IMelvitiaWorkspaceMonitor MelvitiaWorkspaceMonitor => GetNonNullOrThrowWithCustomMessage(_melvitiaWorkspaceMonitor, nameof(_melvitiaWorkspaceMonitor));
        /// <summary>
        /// Dereferences the monitor through the throwing accessor, so reading this before start or
        /// after StopAsync throws rather than returning null.
        /// </summary>
        public IWorkspaceMonitor WorkspaceMonitor => MelvitiaWorkspaceMonitor.WorkspaceMonitor;

        #endregion

        #region "Helpers"

        private async Task StartInternalAsync(IJobReporter jobReporter, IDataSourceConnectorLoader connectorLoader)
        {
            // Runs first because every later step writes into the workspace; a failure here
            // becomes WorkspaceUnavailableException, which has its own user message.
            CreateWorkspaceDirectoryOrThrow(WorkspaceManager.WorkspacePath);
            _moveLeftoverWorkspacePresenter.CheckIfNeedToMoveLeftoverWorkspaceAndNotify();
            // Pending work counts from the pending-task manager and the job processor before
            // either is initialized, so a workspace change is only attempted while it is known
            // whether work is outstanding.
            await CheckForAndHandleWorkspaceChangeAsync().ConfigureAwait(false);
            // Runs before _logger is assigned, which is why it logs through _coreLogger.Logger
            // directly.
            LogUserEnvironment();
            _logger = _coreLogger.Logger;

            ApartmentState? x = Thread.CurrentThread.GetApartmentState();
            Console.WriteLine(x.ToString());
            _pendingTaskTestWatcher = _pendingTaskTestWatcherFactory.Create();

            // Initialize ConnectivityManager
            _connectivityManager = _connectivityManagerFactory.Create(connectorLoader);

            // One context is shared by connector creation, monitor start and startup task
            // creation.
            ExecutionContext context = new ExecutionContext();

            //Ensure Windows services have started before starting other services which may depend on them
            using (LogStartupInformationStepDisposable logTime = new LogStartupInformationStepDisposable(_coreLogger, "Ensure Windows Services have started (Platform)"))
            {
                StartDepdendentWindowsServices(logTime);
            }

            using (new LogStartupInformationStepDisposable(_coreLogger, "Start Workspace Monitor (Platform)"))
            {
                // Only created here; it is not started until the pending-task manager is
                // initialized, because the facilities and the connector need the instance first.
                _melvitiaWorkspaceMonitor = _workspaceMonitorFactory.Create();
            }

            FeatureFlagToAnalyticsConverter featureFlagToAnalyticsConverter = new FeatureFlagToAnalyticsConverter();
            FeatureFlagsForOperations featureFlagsForOperations = new FeatureFlagsForOperations();
            // Needs the connectivity manager and the monitor instance, so it must follow both
            // creations.
            IFacilities facilities = _facilitiesFactory.CreateFacilities(jobReporter, _pendingTasksManager, _driveNotifier, _melvitiaWorkspaceMonitor,
                _connectivityManager, OpenTracer, featureFlagToAnalyticsConverter, featureFlagsForOperations, WorkspaceManager);

            using (new LogStartupInformationStepDisposable(_coreLogger, "Start DataSources (Platform)"))
            {
                _desktopConnectorServiceInternal = await _melvitiaServicesFactory.CreateDesktopConnectorServiceInternalAsync(context, facilities, connectorLoader).ConfigureAwait(false);

                // The automation service wraps the connector, so it can only start once the
                // connector exists.
                _automationService = await _automationServiceHost.StartServiceAsync(_desktopConnectorServiceInternal).ConfigureAwait(false);
                _automationServer.Start();
            }

            using (new LogStartupInformationStepDisposable(_coreLogger, "Initialize PendingTasksManager (Platform)"))
            {
                // Needs both the connector and the facilities created above.
                _pendingTasksManager.Initialize(_desktopConnectorServiceInternal, facilities);
            }

            // Must be before CreatePendingTasksFromStartup for throttling. (NotifyAllConnected)
            _melvitiaWorkspaceMonitor.Start(context, _desktopConnectorServiceInternal, _pendingTasksManager);
            // Subscribed after Start, so the handler only sees status changes raised once
            // monitoring is running.
            _melvitiaWorkspaceMonitor.FileSystemMonitorServiceStatusChanged += Instance_ServiceStatusChangedEvent;

            _melvitiaWorkspaceMonitor.CreatePendingTasksFromStartup(context);

            ProxyWrapper proxyWrapper = InteractiveHandler.GetDownloadProxyWrapper();
            // Built last among the workers because it takes the already started monitor together
            // with the download proxy.
            _fsmServiceConfigUpdater = _fsmConfigUpdaterFactory.Create(proxyWrapper, _melvitiaWorkspaceMonitor);
            _fsmServiceConfigUpdater.Start();

            _desktopConnectorServiceInternal.SetInitializationStatus(true);
            
            // Not awaited: the disk scan can be slow, and its result only feeds diagnostics, so
            // startup finishes without it.
            RecordDiskConsumptionFireAndForget();

            // Set last, so any exception in an earlier step leaves the services reported as not
            // initialized.
            IsInitialized = true;
        }

        // It is critical the workspace be writable for all other Melvitia operations that will follow, so ensure that the directory exists.
        // If we cannot then show error and throw
        private void CreateWorkspaceDirectoryOrThrow(string workspacePath)
        {
            try
            {
                // Only IO and access-denied failures are converted; any other exception type
                // passes through unchanged.
                _fileSystem.CreateDirectory(workspacePath);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                throw new WorkspaceUnavailableException(workspacePath, ex);
            }
        }

        private async Task CheckForAndHandleWorkspaceChangeAsync()
        {
            // Example: no pending tasks but one running job gives JobRunningCount 1, so
            // hasPendingTasks is true.
            bool hasPendingTasks = _pendingTasksManager.HasTasksPriorToInitialization || JobProcessor.JobRunningCount > 0;
            bool offline = IsOfflineAtStartup();

            await _changeWorkspaceStartupPresenter.AttemptWorkspaceChangeIfPendingAtStartupAsync(hasPendingTasks, offline);
        }

        /// <summary>
        /// Either the stored state being Offline or a forced-offline setting counts as offline.
        /// </summary>
        private bool IsOfflineAtStartup() => _userSettings.ConnectivityState == ConnectivityState.Offline ||
                                             _userSettings.IsForcedOffline;

        /// <summary>
        /// The discard drops the task, so nothing observes its completion; TryRecordDiskConsumption
        /// must handle its own errors.
        /// </summary>
        private void RecordDiskConsumptionFireAndForget() => _ = Task.Run(TryRecordDiskConsumption);

        private void TryRecordDiskConsumption()
        {
            try
            {
                // Failures for a single data source are caught inside the loop, so the catch below
                // sees failures outside it, such as reading the drive of the workspace root or
                // adding the cumulative totals.
                RecordDiskConsumption();
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Security.SecurityException)
            {
                _logger?.Log(LogType.Error, Tags.Initialization, null, ex, "Failed to record the cumulative disk consumption report.");
                // Swallows the exception; best effort to obtain the diagnostic report, but not critical it succeeds
            }
        }

        private void RecordDiskConsumption()
        {
            const string category = "Initialization";
            const string eventLogCategory = "PerformanceReport";

            string workspaceRoot = WorkspaceManager.WorkspacePath;
            // The cumulative report uses the drive of the workspace root, for example a root of
            // "C:\" for a workspace under it, even when some data sources live on other drives.
            DriveInfo cumulativeDriveInfo = new DriveInfo(new DirectoryInfo(workspaceRoot).Root.Name);
            long cumulativeFiles = 0;
            long cumulativeSize = 0;

            using (var performanceReport = _logger?.CreatePerformanceLog(LogType.EventLog, new[] { nameof(LogType.EventLog), category, eventLogCategory }, null, "Cumulative Workspace consumption report"))
            {
                // Data sources are scanned in parallel; the shared totals are updated only through
                // Interlocked.Add, so concurrent adds are not lost.
                Parallel.ForEach(this.DesktopConnectorService.GetDataSources(new ExecutionContext()), (dataSource) =>
                {
                    try
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(dataSource.WorkspaceLocation);
                        DriveInfo driveInfo = new DriveInfo(directoryInfo.Root.Name);
                        // Scans every subdirectory, so the time spent grows with the number of
                        // files in each data source workspace.
                        FileInfo[] files = directoryInfo.GetFiles("*", SearchOption.AllDirectories);
                        long bytes = files.Sum(f => f.Length);
                        int numFiles = files.Length;
                        Interlocked.Add(ref cumulativeFiles, numFiles);
                        Interlocked.Add(ref cumulativeSize, bytes);
                        LogDriveDiskConsumption(dataSource, driveInfo, bytes, numFiles);
                    }
                    catch (Exception ex)
                    {
                        // Logs and continues, so one unreadable data source only drops its own
                        // entry and its share of the totals.
                        _logger?.Log(LogType.Error, Tags.Initialization, null, ex, "Failed to create disk consumption report for {drive}", dataSource.Name);
                    }
                });

                // Runs after Parallel.ForEach returns, so the totals are complete, and inside the
                // using block so the report is still open when the properties are added.
                AddCumulativeDiskConsumptionToPerformanceReport(performanceReport, cumulativeDriveInfo, workspaceRoot, cumulativeSize, cumulativeFiles);
            }
        }

        private void LogDriveDiskConsumption(Service.DesktopConnectorService.vtip.DataSourceInstance dataSource, DriveInfo driveInfo, long bytes, int numFiles)
        {
            // Passes the data source name as driveName, so the per-source entry has one more pair
            // than the cumulative entry.
            var properties = BuildDiskConsumptionProperties(
                Melvitia.Server.Core.Utils.LoggingReports.DiskConsumption.AdpProperties,
                "DiskConsumption",
                driveInfo,
                dataSource.WorkspaceLocation,
                bytes,
                numFiles,
                dataSource.Name);

            _logger?.Log(LogType.EventLog, new[] { nameof(LogType.EventLog), "Initialization" },
                properties, "Workspace consumption report for {drive}", dataSource.Name);
        }

        private static void AddCumulativeDiskConsumptionToPerformanceReport(IPerformanceLog performanceReport, DriveInfo cumulativeDriveInfo, string workspaceRoot, long cumulativeSize, long cumulativeFiles)
        {
            var properties = BuildDiskConsumptionProperties(
                Melvitia.Server.Core.Utils.LoggingReports.DiskConsumption.CumulativeAdpProperties,
                "CumulativeDiskConsumption",
                cumulativeDriveInfo,
                workspaceRoot,
                cumulativeSize,
                cumulativeFiles);

            // The performance log is null when no logger was available, and then the totals are
            // silently dropped.
            performanceReport?.AddCustomProperties(properties);
        }

        /// <summary>
        /// Builds nine pairs, or ten when driveName is given, in fixed order: report, category,
        /// optional drive name, four drive figures, then location, size and file count. The
        /// DriveInfo size reads can throw IOException when the drive is not ready.
        /// </summary>
        private static KeyValuePair<string, string>[] BuildDiskConsumptionProperties(string[] adpReport, string adpCategory, DriveInfo driveInfo, string workspaceLocation, long workspaceSize, long workspaceFiles, string driveName = null)
        {
            List<KeyValuePair<string, string>> properties =
            [
                KeyValuePairUtils.CreateStringPair("AdpReport", adpReport),
                KeyValuePairUtils.CreateStringPair("AdpCategory", adpCategory)
            ];

            if (driveName != null)
            {
                properties.Add(KeyValuePairUtils.CreateStringPair("DriveName", driveName));
            }

            properties.Add(KeyValuePairUtils.CreateStringPair("DriveSize", driveInfo.TotalSize));
            properties.Add(KeyValuePairUtils.CreateStringPair("DriveAvailableFreeSpace", driveInfo.AvailableFreeSpace));
            properties.Add(KeyValuePairUtils.CreateStringPair("DriveTotalFreeSpace", driveInfo.TotalFreeSpace));
            properties.Add(KeyValuePairUtils.CreateStringPair("DriveType", driveInfo.DriveType.ToString()));
            properties.Add(KeyValuePairUtils.CreateStringPair("WorkspaceLocation", workspaceLocation));
            properties.Add(KeyValuePairUtils.CreateStringPair("WorkspaceSize", workspaceSize));
            properties.Add(KeyValuePairUtils.CreateStringPair("WorkspaceFiles", workspaceFiles));

            return properties.ToArray();
        }

        /// <summary>
        /// Starts the Melvitia Services and Melvitia background processing
        /// NOTE: This should not be fired and forget, it should be awaited
        /// </summary>
        public Task StartAsync(IJobReporter jobReporter, IDataSourceConnectorLoader connectorLoader)
        {
            // Checked before any async work, because this method is not async: the exception
            // reaches the caller directly instead of being stored in the returned task.
            if (SynchronizationContext.Current == null)
            {
                throw new MelvitiaCoreException(
                    "The Synchronization Context is null. This should not be the "
                    + "case and should be setup by the caller to this method.");
            }

            return StartAsyncImpl(jobReporter, connectorLoader);
        }

        private async Task StartAsyncImpl(IJobReporter jobReporter, IDataSourceConnectorLoader connectorLoader)
        {
            try
            {
                // Continuations after this await may run off the captured context because of
                // ConfigureAwait(false).
                await StartInternalAsync(jobReporter, connectorLoader).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Uses the core logger rather than _logger, because the failure may have happened
                // before _logger was assigned.
                _coreLogger.Logger?.Log(LogType.Error, null, null, ex, "MelvitiaServices.StartAsync failed");

                // For a recognized exception type this throws an ExitException and the rethrow
                // below is never reached; any other exception is rethrown unchanged.
                ShowErrorAndShutdownForKnownStartupException(ex);

                throw;
            }
        }

        private void ShowErrorAndShutdownForKnownStartupException(Exception ex)
        {
            // Cases are tested top to bottom and only the first match runs; an unmatched exception
            // falls through with no message shown.
            switch (ex)
            {
                case AddressAlreadyInUseException:
                    ShowErrorMessageForExceptionAndShutdown(ex, Resources.AddressAlreadyInUseLongErrorMessage,
                        Resources.AddressAlreadyInUseShortErrorMessage);
                    break;
                case CommunicationException:
                    ShowErrorMessageForExceptionAndShutdown(ex, Resources.CommunicationExceptionUserMessage,
                        Resources.CommunicationExceptionShutdownMessage);
                    break;
                case WorkspaceUnavailableException:
                    ShowErrorMessageForExceptionAndShutdown(ex, Resources.WorkspaceUnavailableUserMessage,
                        Resources.WorkspaceUnavailableShutdownMessage);
                    break;
                case StorageAccessDeniedException:
                    ShowErrorMessageForExceptionAndShutdown(ex, Resources.DatabaseAccessDeniedUserMessage,
                        Resources.DatabaseUnavailableShutdownMessage);
                    break;
                // Must be after StorageAccessDeniedException
                case StorageException:
                    ShowErrorMessageForExceptionAndShutdown(ex, Resources.DatabaseUnavailableUserMessage,
                        Resources.DatabaseUnavailableShutdownMessage);
                    break;
            }
        }

        /// <summary>
        /// Always ends by throwing, which lets the compiler treat calls as not returning.
        /// </summary>
        [DoesNotReturn]
        private void ShowErrorMessageForExceptionAndShutdown(Exception ex, string formatUserMessage, string shutDownMessage)
        {
            // The format receives the product name as argument 0 and the flattened exception
            // messages as argument 1.
            string userMessage = string.Format(CultureInfo.CurrentCulture, formatUserMessage, Resources.ProductName, FlattenExceptionMessages(ex));
            // A zero window handle shows the message with no parent window.
            InteractiveHandler.ShowMessage(IntPtr.Zero, null, userMessage, false, IconOption.Error);

            const bool isShareMode = false;
            // The original exception is kept as the inner exception so the cause survives the
            // shutdown path.
            ExitException newExitEx = new ExitException(shutDownMessage, ex, isShareMode);
            throw newExitEx;
        }

        /// <summary>
        /// Walks the InnerException chain from outermost to innermost; for an exception "A"
        /// wrapping "B" the result is "A", a newline, then "B".
        /// </summary>
        private static string FlattenExceptionMessages(Exception ex)
        {
            List<string> exceptionMessages = new List<string>();

            Exception flatteningException = ex;
            while (flatteningException != null)
            {
                exceptionMessages.Add(flatteningException.Message);

                flatteningException = flatteningException.InnerException;
            }

            return string.Join(Environment.NewLine, exceptionMessages);
        }

        #endregion

        #region "Private Event Handlers"
        private void Instance_ServiceStatusChangedEvent(object sender, FileSystemMonitorServiceStatusEventArgs e)
        {
            // Any status other than Running, not only a stopped one, triggers application exit
            // with the "FsmStopped" reason.
            if (e.Status != FileSystemMonitorServiceStatus.Running)
            {
                InteractiveHandler.InvokeExit(
                    new ExitException(Resources.RequiredWindowsServiceIsNoLongerRunning, false), "FsmStopped", false);
            }
        }
        #endregion

        #region "Public Interface Implementations"

        public async Task StopAsync(bool sessionEnding = false)
        {
            // Cleared first so callers checking IsInitialized stop treating the services as usable
            // while teardown is in progress.
            IsInitialized = false;
            // The config updater holds the monitor, so it is disposed before the monitor. The
            // null-conditional calls let stop run after a partial or failed start.
            _fsmServiceConfigUpdater?.Dispose();
            _fsmServiceConfigUpdater = null;
            _melvitiaWorkspaceMonitor?.Dispose(); _melvitiaWorkspaceMonitor = null;
            _pendingTaskTestWatcher?.Dispose(); _pendingTaskTestWatcher = null;
            // The connector field is not cleared, so queries that read it directly can still reach
            // it after stopping.
            _desktopConnectorServiceInternal?.Shutdown(sessionEnding);
            var automationServiceStopTask = _automationServiceHost.StopServiceAsync();
            // The automation host and server stop concurrently; the method completes once both
            // have finished.
            await Task.WhenAll(automationServiceStopTask, _automationServer.StopAsync()).ConfigureAwait(false);
        }

        public ServiceStats GetStats()
        {
            ServiceStats retVal = new ServiceStats();
            // Before start there is no connector, and an empty stats object is returned instead of
            // throwing.
            if (_desktopConnectorServiceInternal == null)
                return retVal;

            var executionContext = new ExecutionContext
            {
                ParentWindowHandle = IntPtr.Zero,
            };
            IEnumerable<DataSourceInstance> dataSources = _desktopConnectorServiceInternal.GetDataSources(executionContext);
            // "D" formats the id as 32 hex digits with hyphens; the root text is the shell path
            // and the name joined by " - ".
            retVal.DataSources = dataSources
                .Select(ds => new StatDataSource
                {
                    Id = ds.Id.ToString("D", CultureInfo.InvariantCulture),
                    Name = ds.Name,
                    Root = ds.Root.ShellPath + " - " + ds.Root.Name
                })
                .ToArray();
            return retVal;
        }

        public IEnumerable<CoreTrayMenuItem> GetDynamicMenuItems()
        {
            // Throws before start because it goes through the throwing accessor.
            return DesktopConnectorServiceInternal.GetCustomMenusFromProviders();
        }

        public async Task GoOnlineAsync()
        {
            await DesktopConnectorServiceInternal.GoOnlineAsync(new ExecutionContext() { ParentWindowHandle = IntPtr.Zero })
                .ConfigureAwait(false);
        }

        public Task GoOfflineAsync(bool forcedState, string reason)
        {
            return DesktopConnectorServiceInternal.GoOffline(new ExecutionContext() { ParentWindowHandle = IntPtr.Zero },
                forcedState, reason);
        }

        /// <summary>
        /// False both when offline and when the connectivity manager has not been created, since
        /// that case reports Unknown.
        /// </summary>
        public bool IsOnline() => ConnectivityState == ConnectivityState.Online;

        private ConnectivityState ConnectivityState
        {
            get
            {
                // The manager is created early in startup and never cleared, so Unknown is only
                // returned before that point.
                if (_connectivityManager == null)
                {
                    _logger?.Log(LogType.Error, "Can not compute Online state because Connectivity Manager is not initialized");
                    return ConnectivityState.Unknown;
                }
                return _connectivityManager.ConnectivityState;
            }
        }

        public int DataSourceProviderInstanceCount()
        {
            int count = 0;
            // Returns 0 rather than throwing when the connector does not exist.
            if (_desktopConnectorServiceInternal == null)
                return count;
            ExecutionContext context = new ExecutionContext
            {
                ParentWindowHandle = IntPtr.Zero
            };
            count = _desktopConnectorServiceInternal.GetDataSources(context).Count() ;
            return count;
        }

        public string DataSourceProviderSetId()
        {
            string dataSourceSetId = string.Empty;
            // Returns an empty string rather than throwing when the connector does not exist.
            if (_desktopConnectorServiceInternal == null)
                return dataSourceSetId;
            ExecutionContext context = new ExecutionContext
            {
                ParentWindowHandle = IntPtr.Zero
            };
            dataSourceSetId = _desktopConnectorServiceInternal.GetDataSourceSetId(context);
            return dataSourceSetId;
        }

        public void ReceiveConnectivityStateChangedEvents(EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged)
        {
            // Subscribing throws before start, while unsubscribing below is a silent no-op in that
            // case.
            DesktopConnectorServiceInternal.ReceiveConnectivityStateChangedEvents(connectivityStateChanged);
        }

        public void StopReceivingConnectivityStateChangedEvents(EventHandler<ConnectivityStateChangedEventArgs> connectivityStateChanged)
        {
            _desktopConnectorServiceInternal?.StopReceivingConnectivityStateChangedEvents(connectivityStateChanged);
        }

        public void ReceiveSystemTransitionEvents(EventHandler<SystemTransitionEventArgs> systemTransition)
        {
            // Before the connectivity manager exists the handler is not stored anywhere, so it
            // must be registered again after StartAsync.
            if (_connectivityManager != null)
                _connectivityManager.SystemTransition += systemTransition;
        }

        public void StopReceivingSystemTransitionEvents(EventHandler<SystemTransitionEventArgs> systemTransition)
        {
            if (_connectivityManager != null)
                _connectivityManager.SystemTransition -= systemTransition;
        }

        public bool IsInitialized { get; private set; }

        public void LaunchFileActionListWindow(nint parentWindowHandle, bool ifAutoLaunchEnabled)
        {
            // StopAsync sets the monitor field to null, so this also throws after stopping.
            if (_melvitiaWorkspaceMonitor == null)
            {
                throw new InvalidOperationException("Services are stopped");
            }

            _melvitiaWorkspaceMonitor.WorkspaceMonitor.LaunchFileActionListWindow(parentWindowHandle, ifAutoLaunchEnabled);
        }

        public void OnLoggedIn()
        {
            // Silently ignored when the connector has not been created.
            _desktopConnectorServiceInternal?.OnLoggedIn();
        }

        public void OnLoggedOut()
        {
            _desktopConnectorServiceInternal?.OnLoggedOut();
        }

        public void RefreshDrives(bool manualRefresh)
        {
            _desktopConnectorServiceInternal?.RefreshFixedDrives(manualRefresh);
        }

        private void StartDepdendentWindowsServices(LogStartupInformationStepDisposable logTime)
        {
            // The list holds the one Windows service the workspace monitor relies on.
            List<string> windowsServiceNames = new List<string>(new[]
            {
                "FileSystemMonitorService"
            });
            AdminServicesUtilities.StartDependentWindowsServicesResult servicesStarted = _adminServicesUtilities.StartDependentWindowsServices(windowsServiceNames);
            // An error message alone does not stop startup; only the conditions checked below
            // abort it.
            if (!string.IsNullOrWhiteSpace(servicesStarted.ErrorMessage))
            {
                _logger?.Log(LogType.Error, "Error attempting to ensure dependent windows services are running. {Details}", servicesStarted.ErrorMessage);
            }
            // The elapsed time comes from the surrounding step timer, so it covers the time spent
            // waiting for the services to start.
            _coreLogger.AdpLogger?.StartDependentWindowsServices(servicesStarted.Status.ToString(), logTime.CurrentElapsedTime.TotalSeconds, servicesStarted.ErrorMessage);

            // A cancelled request, a timeout or a failed elevation aborts startup. Throwing inside
            // the caller's using block still disposes its step timer.
            if (servicesStarted.Cancelled || servicesStarted.Status == StatusType.Timeout || servicesStarted.Status == StatusType.CannotElevateToAdmin)
            {
                throw new ExitException(Resources.AttemptToStartDependentWindowsServicesWasCancelled, false)
                {
                    Data =
                    {
                        { "Cancelled", servicesStarted.Cancelled ? servicesStarted.Status.ToString() : "False" },
                        { "WaitedTooLong", servicesStarted.Status == StatusType.Timeout },
                        { "CannotElevateToAdmin", servicesStarted.Status == StatusType.CannotElevateToAdmin }
                    }
                };
            }
        }

        private void LogUserEnvironment()
        {
            try
            {
                var workspaceDriveInfo = new DirectoryInfo(WorkspaceManager.WorkspacePath);
                var workspaceDrive = new DriveInfo(workspaceDriveInfo.Root.Name);

                var osFriendlyName = Melvitia.Common.Utilities.Win32.Environment.GetOperatingSystemFriendlyName();

                _coreLogger.Logger?.Log(LogType.EventLog, new[] {"ComponentLifecycle", "Initialization"}, new[]
                        {
                            KeyValuePairUtils.CreateStringPair("OperationSystemVersion", Environment.OSVersion.ToString()),
                            KeyValuePairUtils.CreateStringPair("OperationSystemName", osFriendlyName),
                            KeyValuePairUtils.CreateStringPair(".NETVersion", Environment.Version),
                            KeyValuePairUtils.CreateStringPair("ProcessorCount", Environment.ProcessorCount),
                            KeyValuePairUtils.CreateStringPair("WorkspaceDrive", workspaceDrive.Name),
                            KeyValuePairUtils.CreateStringPair("DriveFormat", workspaceDrive.DriveType.ToString()),
                            KeyValuePairUtils.CreateStringPair("DriveAvailableFreeSpace", workspaceDrive.AvailableFreeSpace),
                            KeyValuePairUtils.CreateStringPair("DriveTotalFreeSpace", workspaceDrive.TotalFreeSpace),
                            KeyValuePairUtils.CreateStringPair("DriveTotalSpace", workspaceDrive.TotalSize)
                        }, "MelvitiaServices Initialization environment report");
            }
            catch (Exception ex)
            {
                // Swallows the exception; best effort to obtain the diagnostic report, but not critical it succeeds
                _coreLogger.Logger?.Log(LogType.EventLog, new[] {"ComponentLifecycle", "Initialization"}, null, ex,
                    "Error logging MelvitiaServices Initialization environment report");

            }
        }
        /// <summary>
        /// Throws with the lifecycle message when called before start.
        /// </summary>
        public void InitializationCompleted() => this.AutomationService.InitializationCompleted();
        #endregion

        /// <summary>
        /// Returns the given value, or throws with a message pointing to the service lifecycle when the value is null,
        /// so that using the services before they were started or after they were stopped fails gracefully.
        /// </summary>
        public static T GetNonNullOrThrowWithCustomMessage<T>([NotNull] T t, string name, [CallerMemberName] string callerName = "")
            where T : class
        {
            // CallerMemberName fills callerName with the calling member, so a failure reached
            // through the AutomationService getter names "AutomationService" in the message.
            string extraDetails = "May be due to using MelvitiaServices before " +
                           $"{nameof(StartAsync)} was called or after {nameof(StopAsync)} was called.";
            return ExceptionUtils.GetNonNullOrThrowWithCustomMessage(t, name, extraDetails, callerName);
        }
    }
}
