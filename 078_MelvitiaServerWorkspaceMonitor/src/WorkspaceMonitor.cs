using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Threading.Tasks;
using System.Xml;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.Common;
using Autodesk.Common.Collections;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Common.Utilities.Process;
using Melvitia.Common.Utilities.General;
using Melvitia.Server.WorkspaceMonitor.Exceptions;
using FileSystemMonitor.Service.Sdk;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using FileSystemMonitorService = FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using ResourceStrings = Melvitia.Server.WorkspaceMonitor.Properties.Resources;
using FileSystemMonitor.Service.Sdk.Exceptions;
using SysWind = System.Windows;
using Interop = System.Windows.Interop;
using File = System.IO.File;

namespace Melvitia.Server.WorkspaceMonitor
{
    /// <summary>
    /// A high-level interface to the Autodesk File System Monitor service.
    /// Inspired by the <see cref="System.IO.FileSystemWatcher"/> class and API,
    /// contains a set of static methods to start, stop, and configure a File System Monitor service.
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/system.io.filesystemwatcher.aspx"/>
    /// </summary>
    public sealed class WorkspaceMonitor : IWorkspaceMonitor, IDisposable
    {
        #region Constants

        private const string _logSubCat_RecvEventPrefix = "Recv Event: ";
        private const string _logSubCat_FireEventPrefix = "Fire Event: ";

        #endregion

        /// <summary>
        /// The file actions entry list window
        /// </summary>
        private FileActionListWindow _fileActionListWindow = null;

        /// <summary>
        /// The process file actions list timer
        /// </summary>
        private Timer _processFileActionsListTimer;

        /// <summary>
        /// The file actions list backup file
        /// </summary>
        private string _fileActionsListBackupFile = "fileActionsListBackup.xml";

        private static readonly string _machineUser = Environment.UserDomainName + "\\" + Environment.UserName;

        /// <summary>
        /// The current process identifier
        /// </summary>
        private int _currentProcessId = Process.GetCurrentProcess().Id;

        /// <summary>
        /// The FSM service client
        /// </summary>
        private FsmClient _FSMServiceClient;

        /// <summary>
        /// The service configuration
        /// </summary>
        private FileSystemMonitorService.ServiceConfiguration _serviceConfiguration;

        /// <summary>
        /// Indicates if this is the first start
        /// </summary>
        private bool _isFirstStart = true;

        /// <summary>
        /// The orphaned file action entries found at instance creation
        /// </summary>
        private IEnumerable<FileActionsEntry> _orphanedEntriesFoundAtInstanceCreation;

        /// <summary>
        /// The wait for file system monitor to start milliseconds
        /// </summary>
        private int _WaitForFileSystemMonitorToStartMilliseconds = 30000;

        /// <summary>
        /// The wait for file system monitor to start if service is starting milliseconds
        /// </summary>
        private int _waitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds = 120000;

        /// <summary>
        /// Indicates whether configuration change events may be fired
        /// </summary>
        private bool _fireConfigurationChangeEventCheck = false;

        /// <summary>
        /// The process manager
        /// </summary>
        private IProcessManager _processManager;

        /// <summary>
        /// The request logger for logging outgoing requests
        /// </summary>
        private IRequestLogger _requestLogger;

        /// <summary>
        /// The logger
        /// </summary>
        private readonly ILogger _logger;

        #region Properties

        #region Tracking Properties

        /// <summary>
        /// A thread safe dictionary that maps file path to the actual file action entry object.
        /// This is a secondary structure that allows for quick and lookups and thread safe modifications in <see cref="ProcessFileSystemObjectEvent"/> and <see cref="_ProcessFileActionsList"/> functions.
        /// </summary>
        private ConcurrentDictionary<string, FileActionsEntry> _filePathToFileActionsEntryDict = new ConcurrentDictionary<string, FileActionsEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A thread safe dictionary that maps the process id (key) to the list of file paths for that process (value).
        /// This allows the system to clear those file paths from the <see cref="_filePathToFileActionsEntryDict"/> dictionary
        /// </summary>
        private ConcurrentDictionary<int, ConcurrentSet<string>> _processIdToListOfFilePathsDict = new ConcurrentDictionary<int, ConcurrentSet<string>>();

        /// <summary>
        /// A thread safe dictionary that maps the process id (key) to the process name and other process information (value)
        /// </summary>
        private ConcurrentDictionary<int, FileActionsEntry.ProcessInfo> _processIdsToProcessArgsDict = new ConcurrentDictionary<int, FileActionsEntry.ProcessInfo>();

        /// <summary>
        /// File Actions Entry Processor
        /// </summary>
        private FileActionsEntryProcessor _fileActionsEntryProcessor = new FileActionsEntryProcessor();

        /// <summary>
        /// The process file actions list timer interval in seconds
        /// </summary>
        /// <remarks>Should be at least 1 second</remarks>
        private int _processFileActionsListTimerInterval_Seconds = 5;

        /// <summary>
        /// The file actions entry minimum inactivity duration until it can be processed in seconds.
        /// Entries that are saved are processed within this specified time limit to send updates and cleanup the entry list.
        /// Entries that are not saved are not processed until inactive for this time limit and then cleaned up.
        /// </summary>
        /// <remarks>Should be at least 5 seconds</remarks>
        private int _fileActionsEntry_MinimumInactivityDurationToBeProcessed_Seconds = 10;

        /// <summary>
        /// The file actions entry auto-sync default interval in minutes if an active process doesn't specify and override
        /// </summary>
        private int _fileActionsEntry_AutoSyncIntervalDefault_Minutes = 3;

        /// <summary>
        /// Indicates whether the default auto-sync interval overrides the interval given by the active process.
        /// </summary>
        private bool _AutoSyncIntervalDefaultMinutesOverrideAll = false;

        /// <summary>
        /// Gets the file actions entry processor for load/process/save functionality.
        /// </summary>
        internal FileActionsEntryProcessor FileActionsEntryProcessor
        {
            get
            {
                return _fileActionsEntryProcessor;
            }
        }

        #endregion

        #region IWorkspaceMonitor Properties

        
        /// <summary>
        /// Gets the name of the file system monitor host service window.
        /// </summary>
        /// <value>
        /// The name of the file system monitor host service window.
        /// </value>
        public string FileSystemMonitorHostWindowsServiceName { get; private set; }

        /// <summary>
        /// Gets the current last information log file the FSM Service is using
        /// </summary>
        /// <value>
        /// The file system monitor service last information log file.
        /// </value>
        public string FileSystemMonitorServiceLastInfoLogFile { get; private set; }

        /// <summary>
        /// Backing Variable for IsEnabled
        /// </summary>
        private bool _IsEnabled = false;

        /// <summary>
        /// Gets whether it is enabled
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            private set
            {
                _IsEnabled = value;
                _fireConfigurationChangeEvent();
            }
        }

        /// <summary>
        /// Gets whether notifications are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if notifications are enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsNotificationsEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the process file actions list timer interval in seconds.  
        /// Between the time each timer is run, all new file actions that will be processed are accumulated.  This value is also used
        /// to save the file action actions.
        /// </summary>
        /// <value>
        /// The process file actions list timer interval in seconds.
        /// </value>
        public int ProcessFileActionsListTimerIntervalSeconds
        {
            get
            {
                return _processFileActionsListTimerInterval_Seconds;
            }
            private set
            {
                // Values below 1 are ignored silently, and the previous interval stays.
                if (value >= 1)
                {
                    Interlocked.Exchange(ref _processFileActionsListTimerInterval_Seconds, value);
                    _fireConfigurationChangeEvent();
                }
            }
        }

        /// <summary>
        /// Gets the file actions entry minimum inactivity duration until it can be processed in seconds.
        /// Entries that are saved are processed within this specified time limit to send updates and cleanup the entry list.
        /// Entries that are not saved are not processed until inactive for this time limit and then cleaned up.
        /// </summary>
        public int MinimumInactivityDurationForEntryToBeProcessedSeconds
        {
            get
            {
                return _fileActionsEntry_MinimumInactivityDurationToBeProcessed_Seconds;
            }
            private set
            {
                // Values below 5 are rejected and logged, and the previous value is kept.
                if (value >= 5)
                {
                    Interlocked.Exchange(ref _fileActionsEntry_MinimumInactivityDurationToBeProcessed_Seconds, value);
                    _fireConfigurationChangeEvent();
                }
                else
                {
                    _logger?.Log(LogType.Information, "Setting Minimum Inactivity Duration to {MinimumDuration} because {Duration} is below the minimum of 5 seconds.", _fileActionsEntry_MinimumInactivityDurationToBeProcessed_Seconds, value);
                }
            }
        }

        /// <summary>
        /// Gets the file actions entry auto-sync default interval in minutes if an active process doesn't specify and override
        /// </summary>
        public int AutoSyncIntervalDefaultMinutes
        {
            get
            {
                return _fileActionsEntry_AutoSyncIntervalDefault_Minutes;
            }
            set
            {
                // Zero is allowed, which means immediate sync. Negative values are ignored.
                if (value >= 0)
                {
                    Interlocked.Exchange(ref _fileActionsEntry_AutoSyncIntervalDefault_Minutes, value);
                    _fireConfigurationChangeEvent();
                }
            }
        }

        /// <summary>
        /// Gets whether or not the auto-sync interval set above should be override what is given by the active process
        /// </summary>
        public bool AutoSyncIntervalDefaultMinutesOverrideAll
        {
            get
            {
                return _AutoSyncIntervalDefaultMinutesOverrideAll;
            }
            private set
            {
                _AutoSyncIntervalDefaultMinutesOverrideAll = value;
                _fireConfigurationChangeEvent();
            }
        }

        /// <summary>
        /// Backing Variable for LaunchFileActionListWindowOnStart
        /// </summary>
        private bool _LaunchFileActionListWindowOnStart = false;

        /// <summary>
        /// Gets whether or not the file action list window should be launched on start automatically
        /// </summary>
        public bool LaunchFileActionListWindowOnStart
        {
            get
            {
                return _LaunchFileActionListWindowOnStart;
            }
            private set
            {
                _LaunchFileActionListWindowOnStart = value;
                _fireConfigurationChangeEvent();
            }
        }

        /// <summary>
        /// Wait time for FSM to start
        /// </summary>
        public int WaitForFileSystemMonitorToStartMilliseconds
        {
            get
            {
                return _WaitForFileSystemMonitorToStartMilliseconds;
            }
            private set
            {
                _WaitForFileSystemMonitorToStartMilliseconds = value;
                _fireConfigurationChangeEvent();
            }
        }

        /// <summary>
        /// Wait time for FSM to start if it is starting
        /// </summary>
        public int WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds
        {
            get
            {
                return _waitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds;
            }
            private set
            {
                _waitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds = value;
                _fireConfigurationChangeEvent();
            }
        }

        #region Event Caching Properties

        /// <summary>
        /// The last date time that the file actions cache file was updated or null if never updated
        /// </summary>
        private DateTime? _LastProcessedFileActionsCacheFileUpdate = null;

        /// <summary>
        /// The last processed file actions list or null if never processed
        /// </summary>
        private DateTime? _LastProcessedFileActionsList = null;

        /// <summary>
        /// Lock this object when processing the file actions list file
        /// </summary>
        private readonly object _fileActionsEntryFileLock = new object();

        /// <summary>
        /// The hash code value of the current file actions entry list following the last _ProcessFileActionsList timer.  This avoids reprocessing or saving an equivalent file actions entry list.
        /// </summary>
        private int? _lastProcessFileActionsListHashCode = null;

        /// <summary>
        /// The last save failed, so only log the error once
        /// </summary>
        private bool _lastSaveFailed = false;

        /// <summary>
        /// The last saved file actions list hash code, so only saved during changes
        /// </summary>
        private int? _lastSavedListHashCode = null;

        #endregion

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor, does not start the file system monitor service or file actions list processing.
        /// </summary>
        /// <param name="fileActionsListBackupFile">The file actions list backup file.  This is a backup list of file actions which is loaded at instance instantiation then saved over at specified interval from <see cref="ProcessFileActionsListTimerIntervalSeconds"/> until process timeout expires, i.e. expired processes are not saved into this file.  This list is typically located in a IDE data folder unique for each user.</param>
        /// <param name="processManager">The process manager used to keep track of actual running processes and send out events for process exits.  If null then one is created using the default wait timeout of 30 seconds and not exposed so no cleared out between uses.</param>
        /// <param name="logger">The logger used to log diagnostic messages and performance information, or null to disable logging</param>
        /// <param name="requestLogger">The request logger used to log outgoing requests</param>
        /// <exception cref="System.ArgumentNullException">fileActionsListBackupFile</exception>
        /// <exception cref="WorkspaceMonitorNotRunningException">File System Monitor Service not running.</exception>
        public WorkspaceMonitor(string fileActionsListBackupFile, IProcessManager processManager, ILogger logger, IRequestLogger requestLogger)
        {
            // An empty path is rejected the same way as null.
            if (string.IsNullOrEmpty(fileActionsListBackupFile))
            {
                throw new ArgumentNullException("fileActionsListBackupFile");
            }
            _fileActionsListBackupFile = fileActionsListBackupFile;
            // A missing manager is replaced by one with a 30000 ms timeout. The current process is
            // tracked so it appears among the monitored ids.
            _processManager = processManager ?? new ProcessManager(30000);

            _processManager.Add(_currentProcessId);

            _requestLogger = requestLogger;

            _logger = logger?.CreateContextLogger(Tags.WorkspaceMonitor);

            try
            {
                using (_logger?.CreatePerformanceLog(LogType.Debug, null, null, null, "Workspace Monitor initialized"))
                {
                    _processManager.ProcessExited += _processManager_ProcessExited;
                    IsRunning = false;

                    // Configuration must be applied before IsEnabled is read below. While it is
                    // applied, configuration-change events are suppressed.
                    ApplyConfiguration();

                    // When the feature is disabled, no client or timer is created. Every public
                    // method checks IsEnabled first, because the client is null in that case.
                    if (IsEnabled)
                    {
                        _FSMServiceClient = new FsmClient(_serviceConfiguration, new FileSystemMonitorServiceEvents(this), true, FileSystemMonitorHostWindowsServiceName);
                        _FSMServiceClient.LastInfoLogFile = FileSystemMonitorServiceLastInfoLogFile;
                        // Check if the service is available
                        IsFsmServiceAvailable();

                        _FSMServiceClient.FileSystemMonitorServiceStatusChanged += _FSMServiceClient_ServiceStatusChangedEvent;

                        // The timer is created disarmed. Only Start arms it.
                        _processFileActionsListTimer = new Timer(_ProcessFileActionsList, null, Timeout.Infinite, Timeout.Infinite);
                    }
                }
            }
            catch (FileSystemMonitorServiceNotRunningException fe)
            {
                // Resources are released before the wrapped exception is rethrown, so a failed
                // constructor leaves no client or timer running.
                _Dispose();
                var ex = new WorkspaceMonitorNotRunningException("File System Monitor Service not running.", fe);
                ex.AddProperty("StartMode", fe.StartModeAsString);
                ex.AddProperty("Detected", fe.DetectedAsString);
                ex.AddProperty("FsmInstalledFileCount", fe.FsmInstalledFileCount.ToString());
                ex.AddProperties(fe.GetFsmStatusProperties);
                _logger?.Log(LogType.Error, ex, "Unable to start Workspace Monitor");
                throw ex;
            }
            catch (Exception e)
            {
                _Dispose();
                _logger?.Log(LogType.Error, e, "Unable to start Workspace Monitor");
                throw;
            }
            // Loading happens after the try block, so a load failure never disposes the monitor.
            // Only Sync entries from this list are offered later by OrphanedFileSyncEvents.
            _orphanedEntriesFoundAtInstanceCreation = _LoadFileActionsListToFile() ?? new List<FileActionsEntry>();
        }

        #endregion

        #region Methods

        #region Event Registration

        private void _FSMServiceClient_ServiceStatusChangedEvent(object sender, FileSystemMonitor.Service.Sdk.FileSystemMonitorServiceStatusEventArgs e)
        {
            if (FileSystemMonitorServiceStatusChanged != null)
            {
                FileSystemMonitorServiceStatusChanged(this, new FileSystemMonitorServiceStatusEventArgs(e.Status));
            }
        }

        private void ApplyConfiguration()
        {
            var configuration = Melvitia.Server.WorkspaceMonitor.Configuration.Instance;
            try
            {
                // Setters would each fire a change event. The guard is restored in the finally
                // block, so a failure during apply does not leave events disabled.
                _fireConfigurationChangeEventCheck = false;
                IsEnabled = configuration.IsEnabled;
                IsNotificationsEnabled = configuration.IsNotificationsEnabled;
                ProcessFileActionsListTimerIntervalSeconds = configuration.ProcessFileActionsListTimerIntervalSeconds;
                MinimumInactivityDurationForEntryToBeProcessedSeconds = configuration.MinimumInactivityDurationForEntryToBeProcessedSeconds;
                AutoSyncIntervalDefaultMinutes = configuration.AutoSyncIntervalDefaultMinutes;
                AutoSyncIntervalDefaultMinutesOverrideAll = configuration.AutoSyncIntervalDefaultMinutesOverrideAll;
                LaunchFileActionListWindowOnStart = configuration.LaunchFileActionListWindowOnStart;
                WaitForFileSystemMonitorToStartMilliseconds = configuration.WaitForFileSystemMonitorToStartMilliseconds;
                WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds = configuration.WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds;

                _serviceConfiguration = new FileSystemMonitorService.ServiceConfiguration(
                    configuration.FileSystemMonitorServiceType,
                    configuration.FileSystemMonitorServicePort,
                    configuration.FileSystemMonitorServiceTrailingEndPointSegment);

                FileSystemMonitorHostWindowsServiceName = configuration.FileSystemMonitorServiceHostWindowsServiceName;
                FileSystemMonitorServiceLastInfoLogFile = configuration.FileSystemMonitorServiceLastInfoLogFile;
            }
            finally
            {
                _fireConfigurationChangeEventCheck = true;
            }
        }

        /// <summary>
        /// Fires off the configuration changed event
        /// </summary>
        private void _fireConfigurationChangeEvent()
        {
            if (!_fireConfigurationChangeEventCheck)
            {
                return;
            }
            // Arguments are captured now and the handler runs on a pool thread. Listeners may
            // therefore see events out of order, and they are never called on the setter's thread.
            if (WorkspaceMonitorConfigurationChanged != null)
            {
                var args = _GetCurrentWorkspaceMonitorConfigurationEventArgs();
                Task.Factory.StartNew(() => {
                    WorkspaceMonitorConfigurationChanged(this, args);
                });
            }
        }

        /// <summary>
        /// Gets the current workspace monitor configuration event arguments.
        /// </summary>
        /// <returns></returns>
        private WorkspaceMonitorConfigurationEventArgs _GetCurrentWorkspaceMonitorConfigurationEventArgs()
        {
            return new WorkspaceMonitorConfigurationEventArgs(
                IsEnabled,
                IsNotificationsEnabled,
                MinimumInactivityDurationForEntryToBeProcessedSeconds,
                AutoSyncIntervalDefaultMinutes,
                AutoSyncIntervalDefaultMinutesOverrideAll,
                ProcessFileActionsListTimerIntervalSeconds,
                _fileActionsListBackupFile,
                _LastProcessedFileActionsCacheFileUpdate,
                _LastProcessedFileActionsList);
        }

        /// <summary>
        /// private variable backing the isRunning property.
        /// 1 => True
        /// 0 => False
        ///  
        /// Value type : long, 
        /// using a long so that you can use the Interlocked.Read api for threadsafety
        /// </summary>
        private long m_isRunning;

        /// <summary>
        /// Gets or sets whether this process is running
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        public bool IsRunning
        {
            get
            {
                return Interlocked.Read(ref m_isRunning) == 1;
            }
            private set
            {
                Interlocked.Exchange(ref m_isRunning, value ? 1 : 0);
            }
        }

        /// <summary>
        /// Starts this processor
        /// </summary>
        public void Start()
        {
            // Start is idempotent, and the first-start save runs only once per instance.
            if (IsRunning)
            {
                return;
            }
            if (_isFirstStart)
            {
                _isFirstStart = false;
                // The first start writes a null list with hash 0. This overwrites the backup that
                // was loaded at construction, and its orphans are kept only in memory. Later saves
                // of an empty list hash to 0 and are skipped until the content changes.
                _SaveFileActionsListToFile(null, 0);
            }
            IsRunning = true;
            _StartTheProcessTimerInterval();
        }

        /// <summary>
        /// Stops this processor
        /// </summary>
        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }

            IsRunning = false;

            if (_processFileActionsListTimer != null)
            {
                _processFileActionsListTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Indicate if workspace monitor detected the file opening.
        /// </summary>
        public event EventHandler<FileEventArgs> FileOpening;

        /// <summary>
        /// Occurs when a folder is opening.
        /// </summary>
        public event EventHandler<FolderEventArgs> FolderOpening;

        /// <summary>
        /// Occurs when a file is opened.
        /// </summary>
        public event EventHandler<FileEventArgs> FileOpened;

        /// <summary>
        /// Occurs when one or more files have been saved and no additional auto-sync is needed
        /// </summary>
        public event EventHandler<FileEventArgs> FilesSavedNow;

        /// <summary>
        /// Occurs when one or more files are edited and received an edited notification from
        /// FSM.  This is currently done for new files for multitab save
        /// </summary>
        public event EventHandler<FileEventArgs> FilesEdited;

        /// <summary>
        /// Occurs when one or more files need to be synced, closed because opened but closed too long, or auto-sync happens
        /// </summary>
        public event EventHandler<FileEventArgs> FilesSaved;

        /// <summary>
        /// Occurs when one or more files need to be deleted.
        /// </summary>
        public event EventHandler<FileEventArgs> FilesDeleted;

        /// <summary>
        /// Fires an event if the FileSystemMonitorService changed status
        /// </summary>
        public event EventHandler<FileSystemMonitorServiceStatusEventArgs> FileSystemMonitorServiceStatusChanged;

        /// <summary>
        /// Occurs when the configuration for this workspace monitor changes
        /// </summary>
        public event EventHandler<WorkspaceMonitorConfigurationEventArgs> WorkspaceMonitorConfigurationChanged;

        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <exception cref="System.Exception">Error disposing workspace monitor</exception>
        public void Dispose()
        {
            // Stop runs first so no new timer pass is armed while resources are being torn down.
            Stop();
            _Dispose();
        }

        /// <summary>
        /// Configures the FSM Service to use the specified configuration file
        /// </summary>
        /// <param name="path">Path to the configuration file.</param>
        public void SetConfigurationLocation(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            if (!File.Exists(path))
            {
                throw new ArgumentException("Specified configuration file does not exist: " + path, "path");
            }
            if (!IsEnabled)
            {
                return;
            }
            _FSMServiceClient.ExecuteMethod(client => client.SetConfigurationLocation(path));
        }

        /// <summary>
        /// Configures logging on the FSM service to the specified global log level
        /// </summary>
        /// <param name="enableLogging">If set to <c>true</c> enable logging.</param>
        /// <param name="logLevel">The level to log, choose from [DEBUG, INFO, WARN, ERROR, FATAL].</param>
        public void ConfigureLogLevels(bool enableLogging, string logLevel)
        {
            if (!IsEnabled)
            {
                return;
            }
            this._FSMServiceClient.ExecuteMethod(client => client.ConfigureLogging(enableLogging, logLevel));
        }


        /// <summary>
        /// Method to get the orphaned file sync events and handle displaying appropriate message boxes and performing other tasks.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FileEventInfo> OrphanedFileSyncEvents()
        {
            IEnumerable<FileActionsEntry> fileActionEntries = this._orphanedEntriesFoundAtInstanceCreation.Where((entry) => { return entry.Action == FileActionsEntry.ActionType.Sync; });
            var received_SyncFileNames = new List<FileEventInfo>();
            if (fileActionEntries.Any())
            {
                foreach (FileActionsEntry entry in fileActionEntries)
                {
                    var fileEvent = new FileEventInfo(entry.FileName, entry.IsOpened, 0, String.Empty, entry.OutOfConeRefs, -1, false, false);
                    received_SyncFileNames.Add(fileEvent);
                }
            }
            return received_SyncFileNames;
        }

        /// <summary>
        /// Retrieves the global process filters.
        /// </summary>
        /// <returns>
        /// Returns the set of lists that the XRefs observer uses.
        /// </returns>
        public GlobalProcessFilters GetGlobalProcessFilters()
        {
            if (!IsEnabled)
            {
                return new GlobalProcessFilters();
            }
            FileSystemMonitorService.GlobalProcessFilters fsmFilters = null;
            _FSMServiceClient.ExecuteMethod(FSMService => {
                InvalidOperationException exception = null;
                var sw = new StopwatchStartAndStop(new Stopwatch());
                try
                {
                    using (sw)
                    {
                        fsmFilters = FSMService.GetGlobalProcessFilters();
                    }
                }
                catch (Exception ex)
                {
                    exception = new InvalidOperationException("Error getting the global process filters from the Autodesk File System Monitor Service.", ex);
                    _logger?.Log(LogType.Error, ex, exception.Message);
                    throw exception;
                }
                finally
                {
                    _requestLogger?.Outgoing("FSM", "GetGlobalProcessFilters", sw.Stopwatch.Elapsed, exception, _currentProcessId);
                }
            });
            return new GlobalProcessFilters(fsmFilters);
        }

        /// <summary>
        /// Sets the monitor folders.
        /// </summary>
        /// <param name="monitoredFolders">The list of folders to monitor.</param>
        /// <exception cref="System.ArgumentNullException">monitoredFolders</exception>
        public void SetMonitoredFolders(IEnumerable<MonitorFolder> monitoredFolders)
        {
            if (!IsEnabled)
            {
                return;
            }
            if (monitoredFolders == null)
            {
                throw new ArgumentNullException("monitoredFolders");
            }
            _FSMServiceClient.ExecuteMethod(FSMService => {
                var monitorFolders = new List<FileSystemMonitorService.MonitorFolder>();
                foreach (var mf in monitoredFolders)
                {
                    _logger?.Log(LogType.Debug, "Monitoring folder: {FolderPath}", mf.MonitorPath);
                    monitorFolders.Add(new FileSystemMonitorService.MonitorFolder { Path = (string)(FileSystemPath)mf.Path, Recurse = mf.Recurse });
                }
                InvalidOperationException exception = null;
                var sw = new StopwatchStartAndStop(new Stopwatch());
                try
                {
                    using (sw)
                    {
                        FSMService.SetMonitorFolders(monitorFolders.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    exception = new InvalidOperationException("Error setting monitor folders with Autodesk File System Monitor Service.", ex);
                    _logger?.Log(LogType.Error, ex, exception.Message);
                    throw exception;
                }
                finally
                {
                    _requestLogger?.Outgoing("FSM", "SetMonitorFolders", sw.Stopwatch.Elapsed, exception, _currentProcessId);
                }
            });
        }

        /// <summary>
        /// Prepares the files for open so that the file system monitor service monitors the specified list files to see if they are opened for editing.
        /// </summary>
        /// <param name="prepareFiles">An enumeration of XRef file paths to prepare for monitoring open state.</param>
        /// <exception cref="System.InvalidOperationException">Error notifying Autodesk File System Monitor Service of files to prepare for open.  See inner exception for details.</exception>
        public void PrepareFilesForOpen(string[] prepareFiles)
        {
            if (!IsEnabled)
            {
                return;
            }
            if ((prepareFiles == null) || (prepareFiles.Length < 1))
            {
                return;
            }
            _FSMServiceClient.ExecuteMethod(FSMService => {
                InvalidOperationException exception = null;
                var sw = new StopwatchStartAndStop(new Stopwatch());
                try
                {
                    using (sw)
                    {
                        FSMService.PrepareFilesForOpen(prepareFiles);
                    }
                }
                catch (Exception ex)
                {
                    exception = new InvalidOperationException(ResourceStrings.PrepareFilesForOpen, ex);
                    _logger?.Log(LogType.Error, ex, "Unable to prepare files for open");
                    throw exception;
                }
                finally
                {
                    _requestLogger?.Outgoing("FSM", "PrepareFilesForOpen", sw.Stopwatch.Elapsed, exception, _currentProcessId);
                }
            });
        }

        /// <summary>
        /// Determines whether file is opened.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// <c>true</c> if file is opened; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFileOpened(string filePath)
        {
            return IsAnyFile(filePath, IsFileOpened);
        }

        /// <summary>
        /// Returns true if there any children inside the path given that are Opened.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns>
        ///   <c>true</c> if [is any children open] [the specified full path]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsChildOpened(string folderPath)
        {
            return IsAnyChild(folderPath, IsFileOpened);
        }

        /// <summary>
        /// Determines whether file is monitored.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><c>true</c> if file is monitored; otherwise, <c>false</c>.</returns>
        public bool IsFileMonitored(string filePath)
        {
            return IsAnyFile(filePath, (fae) => { return true; });
        }

        /// <summary>
        /// Returns true if there any children inside the path given that are monitored.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <returns></returns>
        public bool IsChildMonitored(string folderPath)
        {
            return IsAnyChild(folderPath, (fae) => { return true; });
        }

        /// <summary>
        /// Gets any files that are opened by any processes, open or otherwise.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetOpenFiles()
        {
            return _filePathToFileActionsEntryDict.Where((f) => { return IsFileOpened(f.Value); }).Select((f) => { return f.Key; }).ToList();
        }

        /// <summary>
        /// Triggered when a sync open request came in that includes a process id and a file path
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="processId">The identifier.</param>
        public void FileIncludedInSyncOpen(string filePath, int processId)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (processId <= 0)
            {
                return;
            }

            // Get the process arguments
            FileActionsEntry.ProcessInfo procArgs;
            // An unknown process is assumed to keep files open and to use the default interval.
            if (!_processIdsToProcessArgsDict.TryGetValue(processId, out procArgs))
            {
                procArgs = new FileActionsEntry.ProcessInfo(
                    id: processId,
                    name: null,
                    keepsFilesOpen: true,
                    allowFileDownloadWhileOpen: false,
                    autoSyncInterval: AutoSyncIntervalDefaultMinutes,
                    suppressLockNotifications: false,
                    silentSync: false);
            }

            var fae = new FileActionsEntry(_machineUser, filePath, true, false, FileActionsEntry.ActionType.None, GetAutoSyncInterval(procArgs));

            _AddFileActionsEntryToStorage(fae, procArgs, (key, existingVal) =>
            {
                existingVal.IsOpened = ProcessExists(procArgs?.Id);
                existingVal.Action = FileActionsEntry.ActionType.None;
                existingVal.AutoSyncIntervalMins = GetAutoSyncInterval(procArgs);
                existingVal.AddAssociatedProcessId(this, procArgs);
                return existingVal;
            });
        }

        /// <summary>
        /// Launches the file action list window.
        /// </summary>
        /// <param name="parentWindow">The parent window, or IntPtr.Zero if there is no parent window.</param>
        /// <param name="ifAutoLaunchEnabled">true if it should only open if auto-launch enabled.</param>
        public void LaunchFileActionListWindow(IntPtr parentWindow, bool ifAutoLaunchEnabled)
        {
            if (ifAutoLaunchEnabled && (!LaunchFileActionListWindowOnStart))
            {
                return;
            }

            if (_fileActionListWindow == null)
            {
                _fileActionListWindow = new FileActionListWindow(this);
                _fileActionListWindow.SetupWpfWindowToHostInWinforms();
            }
            
            if (_fileActionListWindow.Visibility == SysWind.Visibility.Visible)
            {
                if (_fileActionListWindow.WindowState == SysWind.WindowState.Minimized)
                {
                    _fileActionListWindow.WindowState = SysWind.WindowState.Normal;
                }
                _fileActionListWindow.Activate();
            }
            else
            {
                if (parentWindow != IntPtr.Zero)
                {
                    var wih = new Interop.WindowInteropHelper(_fileActionListWindow)
                    {
                        Owner = parentWindow
                    };
                }
                _fileActionListWindow.Show();
            }
        }

        /// <summary>
        /// Sets the files with out of cone references contained in XRefs.  Used in sync warning messages.
        /// </summary>
        /// <param name="filePaths">An enumerable list of file paths of XRefs that have OutOfCone references</param>
        public void SetFilesWithOutOfConeReferences(IList<string> filePaths)
        {
            if (!IsEnabled)
            {
                return;
            }
            if ((filePaths != null) && filePaths.Any())
            {
                foreach (string fileName in filePaths)
                {
                    FileActionsEntry entry;
                    if (_filePathToFileActionsEntryDict.TryGetValue(fileName, out entry))
                    {
                        entry.OutOfConeRefs = true;
                    }
                }
            }
        }

        /// <summary>
        /// Notifies the workspace monitor that the specified file path was closed within a running process. Note that this will not include any files that are closed when a process exits which is already handled by the code automatically.
        /// </summary>
        /// <param name="processId">The process id.</param>
        /// <param name="closedFilePath">The closed file path.</param>
        public void FileClosedWithinRunningProcess(int processId, string closedFilePath)
        {
            ConcurrentSet<string> filePaths;
            if (!_processIdToListOfFilePathsDict.TryGetValue(processId, out filePaths))
            {
                return;
            }
            // Only files this process was linked to are unlinked. Unknown processes are ignored.
            filePaths.Remove(closedFilePath);

            _RemoveAssociatedProcessIdFromFileActionsEntry(processId, closedFilePath);
        }

        /// <summary>
        /// Clears all monitored file and process data.
        /// </summary>
        public void ClearMonitoredData()
        {
            _filePathToFileActionsEntryDict.Clear();
            _processIdToListOfFilePathsDict.Clear();
            _processIdsToProcessArgsDict.Clear();
        }

        #endregion

        /// <summary>
        /// Setup to call back to main class only while abstracting out of this class the concept of which process is what.
        /// </summary>
        /// <value>
        /// The get current workspace monitor configuration event arguments.
        /// </value>
        internal WorkspaceMonitorConfigurationEventArgs GetCurrentWorkspaceMonitorConfigurationEventArgs()
        {
            return _GetCurrentWorkspaceMonitorConfigurationEventArgs();
        }

        /// <summary>
        /// This is used by the Settings dialog to make sure the last update shows appropriately.
        /// </summary>
        internal void LastProcessedFileActionsCacheFileUpdate(DateTime? lastUpdate)
        {
            _LastProcessedFileActionsCacheFileUpdate = lastUpdate;
            _fireConfigurationChangeEvent();
        }

        /// <summary>
        /// This is used by the Settings dialog to make sure the last update shows appropriately.
        /// </summary>
        internal void LastProcessedFileActionsList(DateTime? lastUpdate)
        {
            _LastProcessedFileActionsList = lastUpdate;
            _fireConfigurationChangeEvent();
        }

        /// <summary>
        /// Internal version of processing file system object events.  Needed for testing purposes since
        /// mocking the rest of the input formats surpasses this.
        /// </summary>
        /// <param name="e">The event for a file system object.</param>
        internal void ProcessFileSystemObjectEvent(FileSystemMonitorService.ObjectEvent e)
        {
            // Get current processId and name
            FileActionsEntry.ProcessInfo processInfo = new FileActionsEntry.ProcessInfo(e.ProcessArgsData);

            FileActionsEntry inMemoryVersionOfFile;

            // Post-stage open events are not logged when no one listens for FileOpened. All other
            // events are logged.
            if ((e.Event != FileSystemMonitorService.EventType.open) || 
                (e.Stage != FileSystemMonitorService.StageType.post) || (FileOpened != null))
            {
                // Log all events except completed open events that no one listens for:
                var props = new List<KeyValuePair<string, string>>();
                props.Add(new KeyValuePair<string, string>("Object", e.Object.ToString()));
                props.Add(new KeyValuePair<string, string>("Stage", e.Stage.ToString()));
                if (e.Properties != null)
                {
                    foreach (var pair in e.Properties)
                    {
                        props.Add(pair);
                    }
                }
                props.Add(new KeyValuePair<string, string>("ProcId", processInfo.Id.ToString(CultureInfo.InvariantCulture)));
                props.Add(new KeyValuePair<string, string>("Hidden", e.IsHidden.ToString(CultureInfo.InvariantCulture)));
                _logger?.Log(LogType.Debug, props, "{Event} triggered by {ProcessName} for: {FilePath}", e.Event, processInfo.Name, e.Path);
            }

            // Find the file action entry in the list, if it exists
            FileActionsEntry existingEntry;
            // A missing entry leaves existingEntry null, which every handler below treats as the
            // first sighting of the path.
            _filePathToFileActionsEntryDict.TryGetValue(e.Path, out existingEntry);

            // Record event
            switch (e.Event)
            {
                case FileSystemMonitorService.EventType.open:
                    // Handle opening
                    switch (e.Stage)
                    {
                        case FileSystemMonitorService.StageType.pre:
                            switch (e.Object)
                            {
                                case FileSystemMonitorService.ObjectType.file:
                                    _OpeningFileActionsEntry(existingEntry, e.User, e.Path, processInfo);
                                    break;

                                default:
                                    _OpeningFileActionsEntry_ForFolder(existingEntry, e.User, e.Path, processInfo);
                                    break;
                            }
                            break;

                        case FileSystemMonitorService.StageType.post:
                            _OpenedFileActionsEntry(existingEntry, e.User, e.Path, processInfo);
                            break;

                        default:
                            // Do nothing for other stages
                            break;
                    }
                    break;

                case FileSystemMonitorService.EventType.create:
                    // Record file creation if this is visibly known
                    if (!e.IsHidden)
                    {
                        _CreateFileActionsEntry(
                            existingEntry,
                            e.User,
                            e.Path,
                            e.IsHidden,
                            processInfo,
                            false);
                    }
                    break;

                case FileSystemMonitorService.EventType.edit:
                    // Record file edit/save
                    _EditFileActionsEntry(
                        existingEntry,
                        e.User,
                        e.Path,
                        e.IsHidden,
                        processInfo);
                    break;

                case FileSystemMonitorService.EventType.rename:
                    // Record rename as delete and creation
                    if (!e.IsHidden)
                    {
                        _DeleteFileActionsEntry(existingEntry, e.User, e.Path, processInfo);
                    }
                    string renamedPath = String.Empty;
                    if ((e.Properties != null) && e.Properties.TryGetValue("RenamedTo", out renamedPath))
                    {
                        _filePathToFileActionsEntryDict.TryGetValue(renamedPath, out inMemoryVersionOfFile);
                        _CreateFileActionsEntry(inMemoryVersionOfFile, e.User, renamedPath, e.IsHidden, processInfo, true);
                    }
                    break;

                case FileSystemMonitorService.EventType.delete:
                    // Record file deletion
                    if (!e.IsHidden)
                    {
                        _DeleteFileActionsEntry(existingEntry, e.User, e.Path, processInfo);
                    }
                    break;

                default:
                    // Do nothing for other events
                    break;
            }
        }

        #region Private Methods

        /// <summary>
        /// Checks to see if the Autodesk File System Monitor Service on this machine is
        /// available for starting.  This method always returns true of the feature is disabled.
        /// This starts the service, which is lightweight until processes are actually added.  The service will shutdown on its own
        /// after an hour of inactivity.  This also sets up callbacks so that IsAttachedToFSMService will know when the service
        /// shuts down and when processes start and end.
        /// </summary>
        /// <returns>
        /// True if the File System Monitor Service and ServiceFileMonitor are available, false otherwise.
        /// </returns>
        private bool IsFsmServiceAvailable()
        {
            if (!IsEnabled)
            {
                return true;
            }

            var success = false;
            InvalidOperationException exception = null;
            var sw = new StopwatchStartAndStop(new Stopwatch());
            try
            {
                using (sw)
                {
                    success = _FSMServiceClient.IsServiceAvailable(
                    throwOnError: true,
                    msTimeoutIfServiceNotStarting: WaitForFileSystemMonitorToStartMilliseconds,
                    msTimeoutIfServiceIsStarting: WaitForFileSystemMonitorToStartIfServiceIsStartingMilliseconds);
                }
            }
            catch (FileSystemMonitorServiceNotRunningException serviceEx)
            {
                _logger?.Log(LogType.Error, serviceEx, "The File System Monitor service is not running");
                throw;
            }
            catch (Exception e)
            {
                exception = new InvalidOperationException("Autodesk File System Monitor Service is not available.", e);
                _logger?.Log(LogType.Error, exception, exception.Message);
                throw exception;
            }
            finally
            {
                _requestLogger?.Outgoing("FSM", "IsServiceAvailable", sw.Stopwatch.Elapsed, exception, _currentProcessId);
            }

            return success;
        }

        /// <summary>
        /// Determines whether file is opened.
        /// </summary>
        /// <param name="fileActionsEntry">The file path.</param>
        /// <returns><c>true</c> if file is opened; otherwise, <c>false</c>.</returns>
        private bool IsFileOpened(FileActionsEntry fileActionsEntry)
        {
            // Update file exists field in the entry
            fileActionsEntry.FileExists = !String.IsNullOrWhiteSpace(fileActionsEntry.FileName) && File.Exists(fileActionsEntry.FileName);

            // Files from processes that allow downloads while open never count as opened. Each
            // call also refreshes FileExists from disk.
            return fileActionsEntry.IsOpened && fileActionsEntry.AProcKeepsFilesOpen && !fileActionsEntry.AllowDownloadOfOpenedFile &&
                fileActionsEntry.FileExists;
        }

        /// <summary>
        /// If not disposed, then dispose of the resources of this instance.
        /// </summary>
        /// <exception cref="System.Exception">Error disposing workspace monitor</exception>
        private void _Dispose()
        {
            try
            {
                using (_logger?.CreatePerformanceLog(LogType.Debug, "Workspace Monitor disposed"))
                {
                    if (_FSMServiceClient != null)
                    {
                        _FSMServiceClient.Dispose();
                    }

                    if (_processFileActionsListTimer != null)
                    {
                        _processFileActionsListTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        _processFileActionsListTimer.Dispose();
                        _processFileActionsListTimer = null;
                    }

                    if (_fileActionListWindow != null)
                    {
                        _fileActionListWindow.Dispose();
                    }
                    _fileActionsEntryProcessor.Dispose();

                    _processManager.ProcessExited -= _processManager_ProcessExited;
                }
            }
            catch (Exception e)
            {
                _logger?.Log(LogType.Error, e, "Error disposing workspace monitor");
                throw;
            }
        }

        /// <summary>
        /// Determines whether there is any path given that is monitored per the predicate.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileActionsEntryPredicate">The file actions entry predicate.</param>
        /// <returns>
        ///   <c>true</c> if [is any file] [the specified full path]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAnyFile(string filePath, Func<FileActionsEntry, bool> fileActionsEntryPredicate)
        {
            if (!IsEnabled)
            {
                return false;
            }

            FileActionsEntry fileActionEntry;
            return _filePathToFileActionsEntryDict.TryGetValue(filePath, out fileActionEntry) && fileActionsEntryPredicate(fileActionEntry);
        }

        /// <summary>
        /// Determines whether there is any children inside the path given that is monitored per the predicate.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="fileActionsEntryPredicate">The file actions entry predicate.</param>
        /// <returns>
        ///   <c>true</c> if [is any children] [the specified folder path]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAnyChild(string folderPath, Func<FileActionsEntry, bool> fileActionsEntryPredicate)
        {
            if (!IsEnabled)
            {
                return false;
            }

            // Keys are enumerated from a live snapshot, so an entry may vanish before the lookup.
            // This is why TryGetValue is checked.
            foreach (string filePath in _filePathToFileActionsEntryDict.Keys)
            {
                if (Autodesk.Common.IO.Directory.IsDescendentOf(filePath, folderPath, true))
                {
                    FileActionsEntry fileActionEntry;
                    if (_filePathToFileActionsEntryDict.TryGetValue(filePath, out fileActionEntry))
                    {
                        if (fileActionsEntryPredicate(fileActionEntry))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles opening event when only pre-stage (i.e. begin open) event is encountered, which can be disambiguated from the post-state (completed open) event
        /// </summary>
        /// <param name="existingEntry">Any existing entry</param>
        /// <param name="user">The user</param>
        /// <param name="filePath">The file path</param>
        /// <param name="processInfo">The process information</param>
        private void _OpeningFileActionsEntry(FileActionsEntry existingEntry, string user, string filePath, FileActionsEntry.ProcessInfo processInfo)
        {
            // Check to see if there needs to be a notification sent
            var notifyOpening = false;

            if (existingEntry != null)
            {
                // Found existing entry
                if (existingEntry.IsOpened)
                {
                    // This entry is currently open
                    if (existingEntry.Action == FileActionsEntry.ActionType.Clean)
                    {
                        // Modify existing clean entry to a sync entry if it was newly created, but closed without saving
                        if (existingEntry.IsNew)
                        {
                            existingEntry.Action = FileActionsEntry.ActionType.Sync;
                        }
                        else
                        {
                            existingEntry.Action = FileActionsEntry.ActionType.None;
                        }
                    }

                    // Add this process id to the association with this entry
                    if (existingEntry.AllowDownloadOfOpenedFile && !existingEntry.HasAssociatedProcess(processInfo))
                    {
                        // It is not obvious whether this needs to prompt the user unless there was a change in the underlying backing file.
                        // OR the process ids were changed -- this updates that.
                        notifyOpening = true;
                    }
                    else
                    {
                        _AddProcessIdToStorage(existingEntry, processInfo);
                    }

                    // If previously opened, but file is removed or deleted outside workspace monitoring then it is actually newly opened
                    if (!IsFileOpened(existingEntry))
                    {
                        notifyOpening = true;
                    }
                }
                else if (existingEntry.IsNew)
                {
                    // This is new event to open a newly created file, so treat it as sync opened
                    existingEntry.IsOpened = ProcessExists(processInfo?.Id);
                    existingEntry.Action = FileActionsEntry.ActionType.Sync;
                    existingEntry.AutoSyncIntervalMins = GetAutoSyncInterval(processInfo);
                    _AddProcessIdToStorage(existingEntry, processInfo);
                }
                else
                {
                    notifyOpening = true;

                    existingEntry.Action = FileActionsEntry.ActionType.None;
                    existingEntry.AutoSyncIntervalMins = GetAutoSyncInterval(processInfo);
                }
            }
            else
            {
                // Create a new entry and mark it as open
                existingEntry = new FileActionsEntry(user, filePath, false, false, FileActionsEntry.ActionType.None, GetAutoSyncInterval(processInfo));
                notifyOpening = true;
            }

            // Send notification if needed
            if (notifyOpening)
            {
                var isExceptionThrown = false;
                try
                {
                    if (IsNotificationsEnabled && (this.FileOpening != null))
                    {
                        var fileEvent = CreateFileEventInfoFromProcessInfo(filePath, processInfo, existingEntry);
                        var fileEventList = new List<FileEventInfo> { fileEvent };
                        using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "File opened: {FilePath}", filePath))
                        {
                            FileOpening(this, new FileEventArgs(fileEventList));
                        }
                    }
                    // Open state comes from whether the process is tracked and alive, not from the
                    // event.
                    existingEntry.IsOpened = ProcessExists(processInfo?.Id);
                }
                catch
                {
                    // Apparently it's possible that no one is listening for the FileOpening notifications
                    isExceptionThrown = true;
                }

                if (!isExceptionThrown)
                {
                    _AddFileActionsEntryToStorage(existingEntry, processInfo, (key, existingVal) =>
                    {
                        // Sync type always takes precedence, since it doesn't require being sent back over
                        if (existingVal.Action != FileActionsEntry.ActionType.Sync)
                        {
                            existingVal.Action = existingEntry.Action;
                        }
                        existingVal.AutoSyncIntervalMins = existingEntry.AutoSyncIntervalMins;
                        existingVal.AddAssociatedProcessId(this, processInfo);
                        return existingVal;
                    });
                }
            }
        }

        /// <summary>
        /// Creates the file event information from process information.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="processInfo">The process information.</param>
        /// <param name="existingEntry">The existing entry.</param>
        /// <returns></returns>
        private static FileEventInfo CreateFileEventInfoFromProcessInfo(string filePath, FileActionsEntry.ProcessInfo processInfo, FileActionsEntry existingEntry)
        {
            return new FileEventInfo(
                        filePath: filePath,
                        isOpened: false,
                        processId: processInfo.Id,
                        processName: processInfo.Name,
                        outsideOfConeRefs: existingEntry.OutOfConeRefs,
                        adpProcessId: processInfo.Id,
                        suppressLockNotifications: processInfo.SuppressLockNotifications,
                        silentSync: processInfo.SilentSync);
        }

        /// <summary>
        /// Method to launch opening event for a folder.  Folders are not added to the file list but are a trigger for launching an opening event.
        /// </summary>
        /// <param name="existingEntry">Any existing entry.</param>
        /// <param name="user">The user.</param>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="processInfo">The process information.</param>
        private void _OpeningFileActionsEntry_ForFolder(FileActionsEntry existingEntry, string user, string folderPath, FileActionsEntry.ProcessInfo processInfo)
        {
            if (existingEntry != null)
            {
                // We only care when the folder opens is first when it does not exist in the entries list, so don't update anything else
                existingEntry.Action = FileActionsEntry.ActionType.None;
                _AddProcessIdToStorage(existingEntry, processInfo);
            }
            else
            {
                // Folder entries use a 1-minute interval and are flagged as folders. FilesSaved
                // omits them, and they are removed once idle.
                existingEntry = new FileActionsEntry(user, folderPath, false, false, FileActionsEntry.ActionType.None, 1, true);

                // Add an entry into the current entry path.  This ensures a timely cleanup of this folder entry is processed with the _ProcessFileActionsList
                _AddFileActionsEntryToStorage(existingEntry, processInfo, (key, existingVal) =>
                {
                    existingVal.Action = existingEntry.Action;
                    existingVal.AutoSyncIntervalMins = existingEntry.AutoSyncIntervalMins;
                    existingVal.AddAssociatedProcessId(this, processInfo);
                    return existingVal;
                });

                // Also send notification when a new folder level entry is encountered
                try
                {
                    if (IsNotificationsEnabled && (this.FolderOpening != null))
                    {
                        var folderEvent = new FolderEventInfo(
                            folderPath: folderPath,
                            processId: processInfo.Id,
                            processName: processInfo.Name,
                            adpProcessId: processInfo.Id);
                        var folderEventList = new List<FolderEventInfo> { folderEvent };
                        using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "Folder opened: {FolderPath}", folderPath))
                        {
                            FolderOpening(this, new FolderEventArgs(folderEventList));
                        }
                    }
                }
                catch
                {
                    // Apparently it's possible that no one is listening for the FolderOpening notifications
                }
            }
        }

        /// <summary>
        /// Method to launch event for file being opened.  Although it is not used normally since the beginning pre-stage (i.e. begin open) are used to disambiguate from when
        /// a pre-open event only has a begin open and no end open.  This is sent in the event-end case were the workspace monitor was not running at the time the open event transpired.
        /// </summary>
        /// <param name="existingEntry">The existing entry.</param>
        /// <param name="user">The user.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="processInfo">The process information.</param>
        private void _OpenedFileActionsEntry(FileActionsEntry existingEntry, string user, string filePath, FileActionsEntry.ProcessInfo processInfo)
        {
            try
            {
                if (IsNotificationsEnabled && (this.FileOpened != null))
                {
                    if (existingEntry == null)
                    {
                        // This entry is only used to build the event and is never stored.
                        existingEntry = new FileActionsEntry(user, filePath, true, false, FileActionsEntry.ActionType.None, GetAutoSyncInterval(processInfo));
                    }
                    var fileEvent = CreateFileEventInfoFromProcessInfo(filePath, processInfo, existingEntry);
                    var fileEventList = new List<FileEventInfo> { fileEvent };
                    using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "File opened: {FolderPath}", filePath))
                    {
                        FileOpened(this, new FileEventArgs(fileEventList));
                    }
                }
            }
            catch
            {
                // Apparently it's possible that no one is listening for the FileOpened notifications
            }
        }

        /// <summary>
        /// Method to create file action entry when a file is created or saved.
        /// </summary>
        /// <param name="existingEntry">The existing entry.</param>
        /// <param name="user">The user.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="isHidden">Is it hidden from file workspace user.</param>
        /// <param name="processInfo">The process information.</param>
        /// <param name="createFromRename">if set to <c>true</c> [create from rename].</param>
        private void _CreateFileActionsEntry(FileActionsEntry existingEntry, string user, string filePath, bool isHidden, FileActionsEntry.ProcessInfo processInfo, bool createFromRename)
        {
            if (existingEntry != null)
            {
                // An entry already exists for the file
                if (existingEntry.IsOpened)
                {
                    // Process datachange event while the file is open
                    if (existingEntry.IsNew)
                    {
                        switch (existingEntry.Action)
                        {
                            case FileActionsEntry.ActionType.None:
                                break;

                            case FileActionsEntry.ActionType.Clean:
                                // Do not perform auto-sync on "new" files that are closed without sync, since they really don't exist on file system
                                break;

                            case FileActionsEntry.ActionType.Sync:
                                existingEntry.EditNotify = true;
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (createFromRename)
                        {
                            existingEntry.EditNotify = true;
                        }
                        // Process event while the file is open -- refresh autosync on incoming action
                        existingEntry.ResetAutoSyncInterval(this);
                    }
                }
                else
                {
                    // Process datachange event while the file is not open
                    if (existingEntry.IsNew)
                    {
                        switch (existingEntry.Action)
                        {
                            case FileActionsEntry.ActionType.None:
                                break;

                            case FileActionsEntry.ActionType.Clean:
                                break;

                            case FileActionsEntry.ActionType.Sync:
                                existingEntry.EditNotify = true;
                                break;

                            default:
                                break;
                        }

                        // A closed file that receives a create becomes new with immediate sync. It
                        // is also re-marked opened below, whether or not the process exists.
                        existingEntry.IsNew = true;
                        existingEntry.AutoSyncIntervalMins = 0;
                    }
                    else
                    {
                        switch (existingEntry.Action)
                        {
                            case FileActionsEntry.ActionType.Sync:
                                existingEntry.EditNotify = true;
                                break;

                            case FileActionsEntry.ActionType.Clean:
                                existingEntry.EditNotify = true;
                                break;
                            case FileActionsEntry.ActionType.None:
                                break;
                        }

                        existingEntry.IsNew = true;
                        existingEntry.AutoSyncIntervalMins = 0;
                    }
                }

                existingEntry.IsOpened = true;

                // Every existing entry that receives a create ends in Sync, whatever its previous
                // action was.
                existingEntry.Action = FileActionsEntry.ActionType.Sync;
            }
            else
            {
                // Hidden creations are never stored, but FilesSavedNow is still skipped only
                // because of this early return.
                if (isHidden)
                {
                    // Ignore any internal file manipulation by App or IE
                    return;
                }

                // Create a new entry and mark it as open
                existingEntry = new FileActionsEntry(user, filePath, true, true, FileActionsEntry.ActionType.Sync, 0);

                _AddFileActionsEntryToStorage(existingEntry, processInfo, (key, existingVal) =>
                {
                    existingVal.IsOpened = ProcessExists(processInfo?.Id);
                    existingVal.IsNew = true;
                    existingVal.Action = FileActionsEntry.ActionType.Sync;
                    existingVal.AutoSyncIntervalMins = 0;
                    return existingVal;
                });
            }

            // Send file save now event
            try
            {
                if (IsNotificationsEnabled && (this.FilesSavedNow != null))
                {
                    var fileEvent = CreateFileEventInfoFromProcessInfo(filePath, processInfo, existingEntry);
                    var fileEventList = new List<FileEventInfo> { fileEvent };
                    using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "File saved: {FilePath}", filePath))
                    {
                        FilesSavedNow(this, new FileEventArgs(fileEventList));
                    }
                }
            }
            catch
            {
                // Apparently it's possible that no one is listening for the FilesSavedNow notifications
            }
        }

        /// <summary>
        /// Method to create or update file action entry for edit event that launches a notification event indicating changes were saved to the backing file.
        /// </summary>
        /// <param name="existingEntry">The existing entry.</param>
        /// <param name="user">The user.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="isHidden">Is it hidden from the file workspace user.</param>
        /// <param name="processInfo">The process information.</param>
        private void _EditFileActionsEntry(FileActionsEntry existingEntry, string user, string filePath, bool isHidden, FileActionsEntry.ProcessInfo processInfo)
        {
            if (existingEntry != null)
            {
                // A hidden save clears the entry's pending action and disables auto-sync (-1), so
                // it is removed once idle.
                if (isHidden)
                {
                    // File save for back-up, so don't change the open state or process action setup
                    existingEntry.IsOpened = false;
                    existingEntry.Action = FileActionsEntry.ActionType.None;
                    existingEntry.AutoSyncIntervalMins = -1;
                    existingEntry.EditNotify = false;
                }
                else
                {
                    // Update edited file
                    existingEntry.IsOpened = ProcessExists(processInfo?.Id);
                    existingEntry.Action = FileActionsEntry.ActionType.Sync;
                    existingEntry.EditNotify = true;
                }

                _AddProcessIdToStorage(existingEntry, processInfo);
            }
            else
            {
                if (isHidden)
                {
                    // File save for back-up, so don't change the open state or process action setup
                    existingEntry = new FileActionsEntry(user, filePath, false, false, FileActionsEntry.ActionType.None, -1);
                    existingEntry.EditNotify = false;
                }
                else
                {
                    // Add the file
                    existingEntry = new FileActionsEntry(user, filePath, true, true, FileActionsEntry.ActionType.Sync, 0);
                    existingEntry.EditNotify = true;
                }

                _AddFileActionsEntryToStorage(existingEntry, processInfo, (key, existingVal) =>
                {
                    if (isHidden)
                    {
                        // This XRef was opened to look up detailed information from the server
                        // thus it is no longer being used within the drawing.
                        existingVal.Action = FileActionsEntry.ActionType.None;
                        existingVal.AutoSyncIntervalMins = -1;
                        existingVal.EditNotify = false;
                    }
                    else
                    {
                        existingVal.IsNew = true;   // Action may have been Clean, if this is delete then re-save
                        existingVal.IsOpened = ProcessExists(processInfo?.Id);
                        existingVal.Action = FileActionsEntry.ActionType.Sync;
                        existingVal.AutoSyncIntervalMins = 0;
                        existingVal.EditNotify = true;
                    }
                    return existingVal;
                });
            }
        }

        /// <summary>
        /// Method to update existing or create new entry with deletion action.
        /// </summary>
        /// <param name="existingEntry">The existing entry.</param>
        /// <param name="user">The user.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="processInfo">The process information.</param>
        private void _DeleteFileActionsEntry(FileActionsEntry existingEntry, string user, string filePath, FileActionsEntry.ProcessInfo processInfo)
        {
            if (existingEntry != null)
            {
                // Delete sets Clean even on open files. The next tick then reports FilesDeleted
                // and resets the entry to None.
                existingEntry.Action = FileActionsEntry.ActionType.Clean;
                existingEntry.AutoSyncIntervalMins = 0;
                existingEntry.EditNotify = false;
            }
            else
            {
                existingEntry = new FileActionsEntry(user, filePath, false, false, FileActionsEntry.ActionType.Clean, 0);
                _AddFileActionsEntryToStorage(existingEntry, processInfo, (key, existingVal) =>
                {
                    existingVal.Action = FileActionsEntry.ActionType.Clean;
                    existingVal.AutoSyncIntervalMins = 0;
                    return existingVal;
                });
            }
        }

        /// <summary>
        /// Method to update the existing file path to entry dictionary and create entry in list if needed.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="processInfo">The process information.</param>
        /// <param name="entryExistsInPathToEntryDictCallback">The entry exists in path to entry dictionary callback.</param>
        private void _AddFileActionsEntryToStorage(FileActionsEntry entry, FileActionsEntry.ProcessInfo processInfo, Func<string, FileActionsEntry, FileActionsEntry> entryExistsInPathToEntryDictCallback)
        {
            if (entry == null)
            {
                return;
            }

            // Update entry for file path in dictionary
            FileActionsEntry fae = _filePathToFileActionsEntryDict.AddOrUpdate(key: entry.FileName,
                addValue: entry,
                updateValueFactory: (key, existingEntry) =>
                {
                    // The update factory can run more than once, and on a different existing
                    // entry, when threads race in AddOrUpdate. Callbacks passed here should
                    // therefore only set fields idempotently.
                    return (entryExistsInPathToEntryDictCallback == null) ? existingEntry : entryExistsInPathToEntryDictCallback(key, existingEntry);
                });

            // The processor sees the instance that actually ended up in the map. That is the
            // existing one on update, so the caller's entry object may be discarded.
            _fileActionsEntryProcessor.ProcessFileActionsEntry(fae, false);

            _AddProcessIdToStorage(fae, processInfo);
        }

        /// <summary>
        /// Method to add process id to the storage that maps ids to list of file paths and vice-versa
        /// </summary>
        /// <param name="entry">The file actions entry.</param>
        /// <param name="processInfo">The process id.</param>
        private void _AddProcessIdToStorage(FileActionsEntry entry, FileActionsEntry.ProcessInfo processInfo)
        {
            // Process ids of zero or less, which FileIncludedInSyncOpen also rejects, are never
            // linked to files or handed to the process manager. processInfo must not be null here.
            if ((entry == null) || (processInfo.Id <= 0))
            {
                return;
            }

            entry.AddAssociatedProcessId(this, processInfo);

            _processIdToListOfFilePathsDict.AddOrUpdate(
                key: processInfo.Id,
                addValueFactory: (pid) =>
                {
                    return new ConcurrentSet<string>(new string[] { entry.FileName }, StringComparer.OrdinalIgnoreCase);
                },
                updateValueFactory: (key, existingVal) =>
                {
                    if (!existingVal.Contains(entry.FileName))
                    {
                        existingVal.Add(entry.FileName);
                    }
                    return existingVal;
                });

            // isNewProcess stays true only when this id was added rather than updated. Only then
            // is the process manager asked to track it, so each id is added once while it lives.
            var isNewProcess = true;
            _processIdsToProcessArgsDict.AddOrUpdate(
                key: processInfo.Id,
                addValue: processInfo,
                updateValueFactory: (key, existingVal) =>
                {
                    isNewProcess = false;
                    return processInfo;
                });

            // If the process was added and was not already running, then start monitoring it -- not guaranteed to be found
            if (isNewProcess)
            {
                var procAddResult = _processManager.Add(processInfo.Id);
                // If the process has already gone before tracking started, it is treated as exited
                // immediately. Otherwise its files would stay open with no exit event ever
                // arriving.
                if ((procAddResult == AddResult.ProcessAlreadyExited) || (procAddResult == AddResult.ProcessNotFound))
                {
                    _ProcessExited(processInfo.Id, processInfo.Name);
                }
            }
        }

        /// <summary>
        /// Handles the ProcessExited event of the _processManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Melvitia.Common.Utilities.Process.ProcessEventArgs"/> instance containing the event data.</param>
        private void _processManager_ProcessExited(object sender, Melvitia.Common.Utilities.Process.ProcessEventArgs e)
        {
            var procData = e.ProcessData;
            if (procData == null)
            {
                // Should never be null ever, but just in case
                return;
            }

            int pIdToCheck = procData.Id;
            string name = "?";
            try
            {
                name = procData.Name;
            }
            catch (InvalidOperationException)
            {
            }
            _ProcessExited(pIdToCheck, name);
        }

        /// <summary>
        /// Method to mark files opened in the specified process has closed.
        /// </summary>
        /// <param name="exitingProcId">The process identifier which is exiting.</param>
        /// <param name="exitingProcName">Name of the exiting process.</param>
        private void _ProcessExited(int exitingProcId, string exitingProcName)
        {
            exitingProcName = exitingProcName + " (" + exitingProcId.ToString(CultureInfo.CurrentCulture) + ")";
            _logger?.Log(LogType.Debug, "Process exited: {ProcessName} ({ProcessId})", exitingProcName, exitingProcId);

            // Remove files open in this process from list of monitored processes unless it has other processes open elsewhere
            ConcurrentSet<string> filePathsBeingMonitored;
            // TryRemove makes sure only one caller, the exit event or the Add path, unlinks this
            // process's files. A second call finds nothing.
            if (_processIdToListOfFilePathsDict.TryRemove(exitingProcId, out filePathsBeingMonitored))
            {
                foreach (string filePath in filePathsBeingMonitored)
                {
                    _RemoveAssociatedProcessIdFromFileActionsEntry(exitingProcId, filePath);
                }
            }

            FileActionsEntry.ProcessInfo pi;
            _processIdsToProcessArgsDict.TryRemove(exitingProcId, out pi);
        }

        /// <summary>
        /// Removes the associated process identifier from file actions entry.
        /// </summary>
        /// <param name="processId">The process identifier.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>True if removed completely from associated file actions entry</returns>
        private bool _RemoveAssociatedProcessIdFromFileActionsEntry(int processId, string filePath)
        {
            bool hasPids = false;

            FileActionsEntry fae;
            if (_filePathToFileActionsEntryDict.TryGetValue(filePath, out fae))
            {
                bool isEmpty = false;
                // The entry is marked closed only when this id was associated and was the last
                // one. A file still open in another process keeps IsOpened.
                if (fae.RemoveAssociatedProcessId(this, processId, out isEmpty) && isEmpty)
                {
                    // No more process ids for this file, it is no longer open by any process, remove it from being monitored
                    hasPids = true;
                    fae.IsOpened = false;
                    fae.AutoSyncIntervalMins = 0;
                    fae.LastUsedProcessId = processId;

                    // A closed file with out-of-cone references is queued for sync, so the next
                    // timer pass reports it through FilesSaved.
                    if (fae.OutOfConeRefs)
                    {
                        fae.Action = FileActionsEntry.ActionType.Sync;
                    }
                }
            }

            return hasPids;
        }

        /// <summary>
        /// Method to be invoked by process file actions timer.
        /// </summary>
        /// <param name="state">The state object from the timer, which is not used.</param>
        private void _ProcessFileActionsList(object state)
        {
            // A callback that was already queued may still run after _Dispose has cleared the
            // timer. It exits here instead of re-arming.
            if ((_processFileActionsListTimer == null))
            {
                // Timer has been disposed
                return;
            }

            var nowDate = DateTime.Now;

            // Entries are collected only after being idle for the minimum inactivity duration, so
            // a file still receiving events is left for a later tick. With the defaults of 5 s
            // ticks and 10 s inactivity, an edit is acted on about 10 to 15 seconds after its last
            // event.
            var fileActionsEntriesToProcessResult = _fileActionsEntryProcessor.CollectFileActionsEntriesToProcess(MinimumInactivityDurationForEntryToBeProcessedSeconds);
            // If the collected list hashes the same as on the previous tick, nothing is fired and
            // nothing is saved; the timer is only re-armed. Any change in content must alter
            // EntriesListHashCode, or it will be skipped.
            if (_lastProcessFileActionsListHashCode.HasValue && (_lastProcessFileActionsListHashCode.Value == fileActionsEntriesToProcessResult.EntriesListHashCode))
            {
                _StartTheProcessTimerInterval();
                return;
            }

            var fileActionEntriesToProcess = fileActionsEntriesToProcessResult.Entries;
            _lastProcessFileActionsListHashCode = fileActionsEntriesToProcessResult.EntriesListHashCode;

            LastProcessedFileActionsList(nowDate);

            if ((fileActionEntriesToProcess != null) && fileActionEntriesToProcess.Any())
            {
                foreach(var fae in fileActionEntriesToProcess)
                {
                    fae.FileExists = !String.IsNullOrWhiteSpace(fae.FileName) && File.Exists(fae.FileName);
                }

                // Process Cleanup events first, i.e. entries that are no longer open for edit
                var cleanUpEntries = fileActionEntriesToProcess.Where((entry) => { return entry.Action == FileActionsEntry.ActionType.Clean; });
                if (cleanUpEntries.Any())
                {
                    if (IsNotificationsEnabled && (this.FilesDeleted != null))
                    {
                        try
                        {
                            var filesDeletedInfo = new List<FileEventInfo>();
                            foreach (var entry in cleanUpEntries)
                            {
                                var fileEvent = CreateFileEventInfoFromFileActionEntry(entry);
                                filesDeletedInfo.Add(fileEvent);
                            }
                            using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "{NumFiles} Files deleted", cleanUpEntries.Count()))
                            {
                                FilesDeleted(this, new FileEventArgs(filesDeletedInfo));
                            }
                        }
                        catch
                        {
                            // Apparently it's possible that no one is listening for the FilesDeleted notifications
                        }
                    }
                    foreach (var entry in cleanUpEntries)
                    {
                        // Make sure more event receipts have not occurred while processing and changed the LastUpdated time
                        if (entry.LastActionUpdate < nowDate)
                        {
                            entry.IsOpened = false;
                            entry.IsNew = false;
                            entry.EditNotify = false;
                            entry.Action = FileActionsEntry.ActionType.None;
                        }
                    }
                }

                // Edit notifications for files that were saved and received an edit event -- only new files doing this currently to bubble them up through multitab save.
                var editEntries = fileActionEntriesToProcess.Where((entry) => { return entry.EditNotify; });
                if (editEntries.Any())
                {
                    if (IsNotificationsEnabled && (this.FilesEdited != null))
                    {
                        try
                        {
                            var filesEditedInfo = new List<FileEventInfo>();
                            foreach (var entry in editEntries)
                            {
                                var fileEvent = CreateFileEventInfoFromFileActionEntry(entry);
                                filesEditedInfo.Add(fileEvent);
                            }
                            using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "{NumFiles} File edited", editEntries.Count()))
                            {
                                FilesEdited(this, new FileEventArgs(filesEditedInfo));
                            }
                        }
                        catch
                        {
                            // Apparently it's possible that no one is listening for the FilesEdited notifications
                        }
                    }
                    foreach (var entry in editEntries)
                    {
                        // Make sure more event receipts have not occurred while processing and changed the LastUpdated time
                        if (entry.LastActionUpdate < nowDate)
                        {
                            entry.EditNotify = false;
                        }
                    }
                }

                // Process Auto-Sync events like when we have a file that is opened 0 intervals and we would like to fire a message saying that the file is opened.
                // This also handles activities like when the specified time since the last update has passed and we should send a sync request.
                var syncToBackingFileEntries = fileActionEntriesToProcess.Where((entry) => {
                    var syncCondition = false;
                    // AutoSyncIntervalMins of 0 means sync on this tick. A negative value means a
                    // Sync entry is never reported here and stays Sync.
                    if (entry.Action == FileActionsEntry.ActionType.Sync)
                    {
                        if (entry.AutoSyncIntervalMins == 0)
                        {
                            syncCondition = true;
                        }
                        else if (entry.AutoSyncIntervalMins > 0)
                        {
                            // Sync is due once more whole minutes than the interval have passed
                            // since LastUpdate. With an interval of 3, an entry last touched 3.5
                            // minutes ago syncs, and one touched 2.9 minutes ago waits. Because
                            // any property setter refreshes LastUpdate, unrelated changes also
                            // postpone the sync.
                            syncCondition = (nowDate - entry.LastUpdate).TotalMinutes > entry.AutoSyncIntervalMins;
                        }
                    }
                    return syncCondition;
                });
                if (syncToBackingFileEntries.Any())
                {
                    var fileEventCache = new Dictionary<FileActionsEntry, FileEventInfo>();
                    if (IsNotificationsEnabled && (this.FilesSaved != null))
                    {
                        try
                        {
                            // Create a cache of the results to test for possible out-of-cone references below.  Ignore any folders.
                            foreach (var entry in syncToBackingFileEntries)
                            {
                                // Folders are excluded from FilesSaved, but they are still reset
                                // below like files.
                                if (!entry.IsFolder)
                                {
                                    var fileEvent = CreateFileEventInfoFromFileActionEntry(entry);
                                    fileEventCache[entry] = fileEvent;
                                }
                            }

                            // Only send the notification if there are files that should be reported
                            if (fileEventCache.Any())
                            {
                                using (_logger?.CreatePerformanceLog(LogType.Information, null, null, "{NumFiles} File saved", syncToBackingFileEntries.Count()))
                                {
                                    FilesSaved(this, new FileEventArgs(fileEventCache.Values.ToList()));
                                }
                            }
                        }
                        catch
                        {
                            // Apparently it's possible that no one is listening for the FilesSaved notifications
                        }
                    }
                    foreach (var entry in syncToBackingFileEntries)
                    {
                        // Make sure more event receipts have not occurred while processing and changed the LastUpdated time
                        if (entry.LastActionUpdate < nowDate)
                        {
                            // Reset to None makes the entry eligible for removal in the
                            // deleted-entries step of this same pass.
                            entry.IsNew = false;
                            entry.Action = FileActionsEntry.ActionType.None;
                            entry.ResetAutoSyncInterval(this);
                        }

                        FileEventInfo fileEventInfoForEntry = null;
                        if (fileEventCache.TryGetValue(entry, out fileEventInfoForEntry))
                        {
                            // The out-of-cone flag is taken back from the event info, which
                            // listeners may have updated during FilesSaved.
                            entry.OutOfConeRefs = fileEventInfoForEntry.OutsideOfConeRefs;
                        }
                    }
                }

                // Go through entire list and remove deleted entries that are no longer open for edit
                var deletedEntries = fileActionEntriesToProcess.Where((entry) => {
                    // Entries left with no action and no longer held open by a process are dropped
                    // from the path map. They must not also be in the saved list, which keeps only
                    // Clean and Sync entries.
                    return ((entry.Action == FileActionsEntry.ActionType.None) && (!entry.IsOpened || !entry.AProcKeepsFilesOpen));
                });
                if (deletedEntries.Any())
                {
                    foreach (var entry in deletedEntries)
                    {
                        // Make sure File Store has not marked entry as open while process cleaning up the entry
                        if (entry.LastActionUpdate < nowDate)
                        {
                            FileActionsEntry tmpEntry = null;
                            if (_filePathToFileActionsEntryDict.TryRemove(entry.FileName, out tmpEntry))
                            {
                                // The processor is told of the removal only when this call
                                // actually removed the key, so a concurrent removal does not
                                // report it twice.
                                _fileActionsEntryProcessor.ProcessFileActionsEntry(entry, true);
                            }
                        }
                    }
                }
            }

            // Save all files actions to a user profile file
            var saveEntriesListHashCode = 0;
            // The hash is built by XOR over the path and the tick count of the last action change.
            // This makes it independent of order. Two identical pairs cancel to 0, and 0 is also
            // the hash of an empty list.
            var saveEntriesList = fileActionEntriesToProcess.Where((entry) => {
                if ((entry.Action == FileActionsEntry.ActionType.Clean) || (entry.Action == FileActionsEntry.ActionType.Sync))
                {
                    // The hash is accumulated as a side effect inside Where. It is only complete
                    // after ToList on the next line has enumerated the query, so the save call
                    // must keep that order of evaluation.
                    saveEntriesListHashCode = saveEntriesListHashCode ^ (entry.FileName + "-" + entry.LastActionUpdate.Ticks.ToString()).GetHashCode();
                    return true;
                }
                return false;
            });

            // If the list holds nothing to process, fileActionEntriesToProcess being null would
            // fault here. The code above guards against null, but this line does not.
            _SaveFileActionsListToFile(saveEntriesList.ToList(), saveEntriesListHashCode);

            _StartTheProcessTimerInterval();
        }

        /// <summary>
        /// Creates the file event information from file action entry.
        /// </summary>
        /// <param name="fileActEntry">The file act entry.</param>
        /// <returns></returns>
        private static FileEventInfo CreateFileEventInfoFromFileActionEntry(FileActionsEntry fileActEntry)
        {
            var processInfoList = fileActEntry.ProcessInfoList;
            // Lock notifications are suppressed if any process asks for it. Silent sync applies
            // only if every process asks for it, which is true when there are none.
            var suppressLockNotifications = processInfoList.Any((pi) => { return pi.SuppressLockNotifications; });
            var silentSync = processInfoList.All((pi) => { return pi.SilentSync; });

            // The first associated id is reported if there is one. Otherwise the id that last
            // closed the file is used, or -1 if none ever did.
            var processId = (fileActEntry.ProcessIdsList.Count > 0) ? fileActEntry.ProcessIdsList.First() : fileActEntry.LastUsedProcessId;

            var fileEvent = new FileEventInfo(
                filePath: fileActEntry.FileName,
                isOpened: fileActEntry.IsOpened,
                processId: 0,
                processName: String.Empty,
                outsideOfConeRefs: fileActEntry.OutOfConeRefs,
                adpProcessId: processId,
                suppressLockNotifications: suppressLockNotifications,
                silentSync: silentSync);

            return fileEvent;
        }

        /// <summary>
        /// Method to call StartTheProcessTimerInterval
        /// </summary>
        /// <returns>True if timer was able to be restarted, false if it could not</returns>
        private bool _StartTheProcessTimerInterval()
        {
            // This is a one-shot timer with no period, re-armed at the end of each pass. Passes
            // therefore never overlap, and Stop only needs to cancel the pending due time.
            if ((_processFileActionsListTimer != null) && IsRunning)
            {
                // The interval setter only accepts values of 1 or more, so the due time is at
                // least 1000 ms. For example, the default of 5 gives 5000 ms.
                _processFileActionsListTimer.Change(ProcessFileActionsListTimerIntervalSeconds * 1000, Timeout.Infinite);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the automatic synchronize interval for specified process arguments.
        /// </summary>
        /// <param name="processInfo">The process information.</param>
        /// <returns></returns>
        internal int GetAutoSyncInterval(FileActionsEntry.ProcessInfo processInfo)
        {
            // A null process, or a configuration that overrides all, falls back to the default
            // interval in minutes. Otherwise the process's own value is used, including 0 or
            // negative values.
            if ((processInfo == null) || AutoSyncIntervalDefaultMinutesOverrideAll)
            {
                return AutoSyncIntervalDefaultMinutes;
            }
            return processInfo.AutoSyncInterval;
        }

        /// <summary>
        /// Determines whether a process exists for the specified process ID.
        /// </summary>
        /// <param name="processId">The process identifier.</param>
        /// <returns>True if a process is running or just exited, false if the process is not running</returns>
        internal bool ProcessExists(int? processId)
        {
            if (!processId.HasValue)
            {
                return false;
            }
            ProcessData procData = null;
            // An id that is not tracked counts as not existing. Files attributed to an untracked
            // process are therefore recorded as closed.
            return _processManager.TryGet(processId.Value, ref procData) && !procData.Exited;
        }

        #region DataContractSerializer Methods

        /// <summary>
        /// Gets the data contract serializer.
        /// </summary>
        /// <returns></returns>
        private static DataContractSerializer GetSerializer()
        {
            // The base type is registered as a known type so the serializer can handle the entry
            // class's inherited contract.
            var knownTypes = new Type[] { typeof(NotifyPropertyChangedAbstractBase) };
            return new DataContractSerializer(typeof(List<FileActionsEntry>), knownTypes);
        }

        /// <summary>
        /// Method to save file actions list to file
        /// </summary>
        /// <param name="actionsList">The enumeration of actions to save to file</param>
        /// <param name="actionsListHashCode">The current hash code for the actions list, used to store a hash and determine whether or not to save the list</param>
        private void _SaveFileActionsListToFile(IEnumerable<FileActionsEntry> actionsList, int actionsListHashCode)
        {
            // An unchanged list hash means no write. The first save after construction always
            // writes, because no hash has been stored yet.
            if (_lastSavedListHashCode.HasValue && (_lastSavedListHashCode.Value == actionsListHashCode))
            {
                // Only save file actions the first time and when they are different
                return;
            }

            lock (_fileActionsEntryFileLock)
            {
                try
                {
                    var ser = GetSerializer();
                    using (var writer = XmlWriter.Create(_fileActionsListBackupFile))
                    {
                        ser.WriteObject(writer, actionsList);
                        _lastSaveFailed = false;
                        _lastSavedListHashCode = actionsListHashCode;

                        // The timestamp is recorded only after a successful WriteObject. A failed
                        // save leaves the previous timestamp and the previous hash, so the same
                        // list is retried on the next tick.
                        LastProcessedFileActionsCacheFileUpdate(DateTime.Now);
                    }
                }
                catch (Exception e)
                {
                    // Repeated save failures are logged only once, until a save succeeds again.
                    if (!_lastSaveFailed)
                    {
                        _logger?.Log(LogType.Error, e, "Error saving File Actions List");
                    }
                    _lastSaveFailed = true;
                }
            }
        }

        /// <summary>
        /// Method to load file actions list from file.  This is invoked when the class instance is crated.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FileActionsEntry> _LoadFileActionsListToFile()
        {
            lock (_fileActionsEntryFileLock)
            {
                if (!File.Exists(_fileActionsListBackupFile))
                {
                    return (new List<FileActionsEntry>());
                }

                List<FileActionsEntry> actionsList = null;
                try
                {
                    var ser = GetSerializer();
                    using (var reader = XmlReader.Create(_fileActionsListBackupFile))
                    {
                        actionsList = (List<FileActionsEntry>)ser.ReadObject(reader);
                        if ((actionsList != null) && actionsList.Any())
                        {
                            // Loaded entries have their process-derived fields recomputed from the
                            // restored associations. With IsNew false, the interval becomes the
                            // smallest one among those processes under the current settings.
                            foreach (var entry in actionsList)
                            {
                                // This ensures the inflated data is properly sync with
                                // the current auto-sync settings
                                entry.ResetAutoSyncInterval(this);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger?.Log(LogType.Error, null, null, e, "Error loading file actions list: {FilePath}", _fileActionsListBackupFile);
                }
                // A read or parse failure is logged and returns null. The constructor turns that
                // null into an empty list.
                return actionsList;
            }
        }

        #endregion

        #endregion


        #region Nested FileActionsEntry Class

        /// <summary>
        /// Implementation class for database or file store desired actions as they came in.
        /// </summary>
        [DataContract]
        public class FileActionsEntry : NotifyPropertyChangedAbstractBase
        {
            #region Constructors

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="user">The user.</param>
            /// <param name="fileName">Name of the file.</param>
            /// <param name="isOpen">if set to <c>true</c> then [is open].</param>
            /// <param name="isNew">if set to <c>true</c> [is new].</param>
            /// <param name="action">The action.</param>
            /// <param name="autoSyncIntervalMinutes">The automatic synchronize interval minutes, specifies frequency at which file entry is sync'd to backing file</param>
            /// <param name="isFolder">If the file system object is a folder, then set it to true</param>
            public FileActionsEntry(string user, string fileName, bool isOpen, bool isNew, ActionType action, int autoSyncIntervalMinutes, bool isFolder = false)
            {
                _associatedProcessIds = new ConcurrentDictionary<int, ProcessInfo>();

                User = user;
                FileName = fileName;
                _isOpened = isOpen;
                _isNew = isNew;
                _action = action;
                AutoSyncIntervalMins = autoSyncIntervalMinutes;
                IsFolder = isFolder;
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// User that modified this file
            /// </summary>
            [DataMember]
            public string User { get; private set; }

            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _isFolder;

            /// <summary>
            /// Gets a value indicating whether this item is a folder for file system object.
            /// </summary>
            [DataMember]
            public bool IsFolder
            {
                get
                { 
                    return _isFolder;
                }
                private set
                {
                    ChangeProperty<bool>("IsFolder", ref _isFolder, ref value);
                    LastUpdate = DateTime.Now;
                }
            }

            /// <summary>
            /// Path to file
            /// </summary>
            [DataMember]
            public string FileName { get; private set; }

            /// <summary>
            /// Is this file open or not
            /// </summary>
            private bool _isOpened = false;

            /// <summary>
            /// Gets or sets a value indicating whether this instance is opened.
            /// </summary>
            [DataMember]
            public bool IsOpened
            {
                get
                {
                    return _isOpened;
                }
                set
                {
                    ChangeProperty<bool>("IsOpened", ref _isOpened, ref value);
                    LastUpdate = DateTime.Now;
                }
            }

            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _fileExists = false;

            /// <summary>
            /// Gets or sets a value indicating whether [file exists].
            /// </summary>
            public bool FileExists
            {
                get
                {
                    return _fileExists;
                }
                set
                {
                    ChangeProperty<bool>("FileExists", ref _fileExists, ref value);
                }
            }
            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _allowDownloadOfOpenedFile = false;

            /// <summary>
            /// Gets or sets a value indicating whether [allow download of opened file].
            /// </summary>
            [DataMember]
            public bool AllowDownloadOfOpenedFile
            {
                get
                {
                    return _allowDownloadOfOpenedFile;
                }
                set
                {
                    ChangeProperty<bool>("AllowDownloadOfOpenedFile", ref _allowDownloadOfOpenedFile, ref value);
                    LastUpdate = DateTime.Now;
                }
            }

            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _isNew = false;

            /// <summary>
            /// True if this file is newly created and never checked out, false otherwise
            /// </summary>
            [DataMember]
            public bool IsNew
            {
                get
                {
                    return _isNew;
                }
                set
                {
                    ChangeProperty<bool>("IsNew", ref _isNew, ref value);
                    LastUpdate = DateTime.Now;
                }
            }

            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _editNotify = false;

            /// <summary>
            /// True if file was edited via File Services event
            /// </summary>
            [DataMember]
            public bool EditNotify
            {
                get
                {
                    return _editNotify;
                }
                set
                {
                    ChangeProperty<bool>("EditNotify", ref _editNotify, ref value);
                    LastUpdate = DateTime.Now;
                }
            }

            /// <summary>
            /// Private backing store
            /// </summary>
            private ActionType _action;

            /// <summary>
            /// The action to perform in the database
            /// </summary>
            [DataMember]
            public ActionType Action
            {
                get
                {
                    return _action;
                }
                set
                {
                    ChangeProperty<ActionType>("Action", ref _action, ref value);
                    // Only action changes move LastActionUpdate. The timer uses it to skip entries
                    // that changed during a pass.
                    LastActionUpdate = DateTime.Now;
                    LastUpdate = LastActionUpdate;
                }
            }

            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _outOfConeRefs = false;

            /// <summary>
            /// Gets or sets a value indicating whether [out of cone refs].
            /// </summary>
            /// <value>
            ///   <c>true</c> if [out of cone refs]; otherwise, <c>false</c>.
            /// </value>
            [DataMember]
            public bool OutOfConeRefs
            {
                get
                {
                    return _outOfConeRefs;
                }
                set
                {
                    ChangeProperty<bool>("OutOfConeRefs", ref _outOfConeRefs, ref value);
                    LastUpdate = DateTime.Now;
                }
            }

            /// <summary>
            /// The last time the action was changed or initialized
            /// </summary>
            private DateTime _lastActionUpdate = DateTime.Now;

            /// <summary>
            /// Gets or sets the last action update.
            /// </summary>
            [DataMember]
            public DateTime LastActionUpdate
            {
                get
                {
                    return _lastActionUpdate;
                }
                set
                {
                    ChangeProperty<DateTime>("LastActionUpdate", ref _lastActionUpdate, ref value);
                }
            }

            /// <summary>
            /// The last time any field was changed or initialized
            /// </summary>
            private DateTime _lastUpdate = DateTime.Now;

            /// <summary>
            /// Gets or sets the last update.  This is used by tracing program to display contents of file actions.
            /// </summary>
            [DataMember]
            public DateTime LastUpdate
            {
                get
                {
                    return _lastUpdate;
                }
                set
                {
                    ChangeProperty<DateTime>("LastUpdate", ref _lastUpdate, ref value);
                }
            }

            /// <summary>
            /// Private backing store
            /// </summary>
            private int _autoSyncIntervalMins = -1;

            /// <summary>
            /// Gets or sets the automatic synchronize interval minutes.
            /// </summary>
            [DataMember]
            internal int AutoSyncIntervalMins
            {
                get
                {
                    return _autoSyncIntervalMins;
                }
                set
                {
                    if (ChangeProperty<int>("AutoSyncIntervalMins", ref _autoSyncIntervalMins, ref value))
                    {
                        string syncIntToDisplay = _autoSyncIntervalMins.ToString(CultureInfo.InvariantCulture);
                        // Negative values display as none and 0 as immediate. The display string
                        // changes only when the value actually changes.
                        if (_autoSyncIntervalMins < 0)
                        {
                            syncIntToDisplay += "(None)";
                        }
                        else if (_autoSyncIntervalMins == 0)
                        {
                            syncIntToDisplay += "(Immediate)";
                        }
                        AutoSyncInterval = syncIntToDisplay;
                    }
                    LastUpdate = DateTime.Now;
                }
            }
            /// <summary>
            /// Private backing store
            /// </summary>
            private string _autoSyncIntervalString;

            /// <summary>
            /// Gets or sets the automatic synchronize interval in a display friendly format.
            /// </summary>
            public string AutoSyncInterval
            {
                get
                {
                    return _autoSyncIntervalString;
                }
                private set
                {
                    ChangeProperty<string>("AutoSyncInterval", ref _autoSyncIntervalString, ref value);
                }
            }
            /// <summary>
            /// Private backing store
            /// </summary>
            private bool _aProcKeepsFilesOpen = false;

            /// <summary>
            /// Gets or sets whether or not a process keeps this file open for edit
            /// </summary>
            [DataMember]
            public bool AProcKeepsFilesOpen
            {
                get
                {
                    return _aProcKeepsFilesOpen;
                }
                set
                {
                    ChangeProperty<bool>("AProcKeepsFilesOpen", ref _aProcKeepsFilesOpen, ref value);
                    // Doesn't matter whether it is open or closed if this is false
                    if (!value)
                    {
                        IsOpened = false;
                    }
                    LastUpdate = DateTime.Now;
                }
            }
            /// <summary>
            /// Private backing store
            /// </summary>
            private string _ProcessIds = string.Empty;

            /// <summary>
            /// Gets or sets the process ids.
            /// </summary>
            /// <value>
            /// The process ids.
            /// </value>
            public string ProcessIds
            {
                get
                {
                    return _ProcessIds;
                }
                private set
                {
                    ChangeProperty<string>("ProcessIds", ref _ProcessIds, ref value);
                    LastUpdate = DateTime.Now;
                }
            }
            /// <summary>
            /// Private backing store
            /// </summary>
            private int _lastUsedProcessId = -1;

            /// <summary>
            /// Gets or sets the last used process identifier.
            /// </summary>
            /// <value>
            /// The last used process identifier.  
            /// </value>
            public int LastUsedProcessId
            {
                get
                {
                    return _lastUsedProcessId;
                }
                internal set
                {
                    ChangeProperty<int>("LastUsedProcessId", ref _lastUsedProcessId, ref value);
                }
            }
            /// <summary>
            /// Adds the associated process identifier.
            /// </summary>
            /// <param name="workspaceMonitor">The workspace monitor.</param>
            /// <param name="processArgs">The process arguments.</param>
            public void AddAssociatedProcessId(WorkspaceMonitor workspaceMonitor, ProcessInfo processArgs)
            {
                // A process is added once per entry. Later calls for the same id do not replace
                // its recorded info.
                if (!_associatedProcessIds.ContainsKey(processArgs.Id))
                {
                    _associatedProcessIds.AddOrUpdate(
                        key: processArgs.Id,
                        addValue: processArgs,
                        updateValueFactory: (key, existingVal) =>
                        {
                            return processArgs ?? existingVal;
                        });
                    _UpdateProcessIds(workspaceMonitor);
                }
            }

            /// <summary>
            /// Determines whether or not this file action entry has an associated process.
            /// </summary>
            /// <param name="processArgs">The process arguments.</param>
            /// <returns></returns>
            public bool HasAssociatedProcess(ProcessInfo processArgs)
            {
                if (processArgs == null)
                {
                    return false;
                }

                return _associatedProcessIds.ContainsKey(processArgs.Id);
            }

            /// <summary>
            /// Removes the associated process identifier if it exists.
            /// </summary>
            /// <param name="workspaceMonitor">The workspace monitor.</param>
            /// <param name="processId">The process identifier.</param>
            /// <param name="isEmpty">if set to <c>true</c> [is empty].</param>
            /// <returns>True if pid removed</returns>
            public bool RemoveAssociatedProcessId(WorkspaceMonitor workspaceMonitor, int processId, out bool isEmpty)
            {
                isEmpty = false;

                ProcessInfo tmp;
                bool isRemoved = _associatedProcessIds.TryRemove(processId, out tmp);
                if (isRemoved)
                {
                    // isEmpty is true only when this removal took away the last association.
                    isEmpty = _associatedProcessIds.Any() ? false : true;
                    _UpdateProcessIds(workspaceMonitor);
                }
                return isRemoved;
            }

            /// <summary>
            /// Recomputes the lowest auto-sync interval from the associated processes
            /// </summary>
            /// <param name="workspaceMonitor">The workspace monitor.</param>
            internal void ResetAutoSyncInterval(WorkspaceMonitor workspaceMonitor)
            {
                _UpdateProcessIds(workspaceMonitor);
            }

            /// <summary>
            /// Updates the state of the entry based on processes that are associated with it.
            /// </summary>
            /// <param name="workspaceMonitor">The workspace monitor.</param>
            private void _UpdateProcessIds(WorkspaceMonitor workspaceMonitor)
            {
                var hasNotBeenSet = true;
                var procIds = string.Empty;
                // Downloading while open is allowed only when there is at least one process and
                // all of them allow it.
                var allowDownloadOfOpenedFileFromAssociatedProcs = _associatedProcessIds.Any() ? true : false;
                var smallestAutoSyncIntervalInAssociatedProcs = this.AutoSyncIntervalMins;
                bool aProcessKeepsFilesOpen = false;
                foreach (var pair in _associatedProcessIds)
                {
                    procIds += pair.Key.ToString("D", CultureInfo.CurrentCulture) +
                        ((pair.Value == null) ? "" : "(" + pair.Value.Name + "),");

                    // Allow download is true if all processes enable downloading while opened
                    if (!pair.Value.AllowFileDownloadWhileOpen)
                    {
                        allowDownloadOfOpenedFileFromAssociatedProcs = false;
                    }

                    if (pair.Value.KeepsFilesOpen)
                    {
                        aProcessKeepsFilesOpen = true;
                    }

                    // New files keep their current interval, usually 0, so associated processes
                    // cannot lengthen their first sync.
                    if (!IsNew)
                    {
                        // Set the saves file interval to the smallest value
                        var processSavesFilesInterval = workspaceMonitor.GetAutoSyncInterval(pair.Value);
                        // The first process sets the value, and later ones can only lower it. For
                        // example, processes at 5 and 2 minutes give 2.
                        if (hasNotBeenSet || (processSavesFilesInterval < smallestAutoSyncIntervalInAssociatedProcs))
                        {
                            smallestAutoSyncIntervalInAssociatedProcs = processSavesFilesInterval;
                        }
                        hasNotBeenSet = false;
                    }
                }

                AutoSyncIntervalMins = smallestAutoSyncIntervalInAssociatedProcs;
                ProcessIds = procIds.TrimEnd(new char[] {','});
                AllowDownloadOfOpenedFile = allowDownloadOfOpenedFileFromAssociatedProcs;
                // Setting this false also forces IsOpened false.
                AProcKeepsFilesOpen = aProcessKeepsFilesOpen;
            }

            /// <summary>
            /// Dictionary of Process Id holding Process Name, AllowFileDownloadWhileOpen, KeepsFilesOpen, and AutoSyncInterval
            /// </summary>
            [DataMember(Name = "AssociatedProcessIds")]
            private ConcurrentDictionary<int, ProcessInfo> _associatedProcessIds { get; set; }

            /// <summary>
            /// Gets the list of associated process IDs.
            /// </summary>
            internal List<int> ProcessIdsList
            {
                get
                {
                    return new List<int>(_associatedProcessIds.Keys);
                }
            }

            /// <summary>
            /// Gets the list of associated process information.
            /// </summary>
            internal List<ProcessInfo> ProcessInfoList
            {
                get
                {
                    return new List<ProcessInfo>(_associatedProcessIds.Values);
                }
            }

            #endregion

            /// <summary>
            /// Determines whether the specified <see cref="object" />, is equal to this instance.
            /// </summary>
            /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
            /// <returns>
            ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                FileActionsEntry comparedTo = obj as FileActionsEntry;
                if (comparedTo == null)
                {
                    return false;
                }
                // Equality is by path, ignoring case, as is GetHashCode.
                return (comparedTo.FileName.Equals(FileName, StringComparison.OrdinalIgnoreCase));
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
            /// </returns>
            public override int GetHashCode()
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(FileName);
            }

            #region Nested Constants

            /// <summary>
            /// Desired action to perform with datamodel as reaction to file store modification
            /// </summary>
            public enum ActionType
            {
                /// <summary>
                /// No action is needed as a result of file store action.
                /// </summary>
                None,
                /// <summary>
                /// Synchronize data model with the file system.
                /// </summary>
                Sync,
                /// <summary>
                /// Remove entries from data model, because file was deleted.
                /// </summary>
                Clean
            }

            #endregion

            [DataContract]
            public class ProcessInfo
            {
                public ProcessInfo(FileSystemMonitorService.ProcessInfo input)
                {
                    if (input == null)
                    {
                        throw new ArgumentNullException("input");
                    }
                    Init(input.Id, input.Name, input.KeepsFilesOpen, input.AllowFileDownloadWhileOpen, input.AutoSyncInterval, input.SuppressLockNotifications, input.SilentSync);
                }

                public ProcessInfo(int id, string name, bool keepsFilesOpen, bool allowFileDownloadWhileOpen, int autoSyncInterval, bool suppressLockNotifications, bool silentSync)
                {
                    Init(id, name, keepsFilesOpen, allowFileDownloadWhileOpen, autoSyncInterval, suppressLockNotifications, silentSync);
                }

                private void Init(int id, string name, bool keepsFilesOpen, bool allowFileDownloadWhileOpen, int autoSyncInterval, bool suppressLockNotifications, bool silentSync)
                {
                    Id = id;
                    Name = name;
                    AllowFileDownloadWhileOpen = allowFileDownloadWhileOpen;
                    AutoSyncInterval = autoSyncInterval;
                    KeepsFilesOpen = keepsFilesOpen;
                    SuppressLockNotifications = suppressLockNotifications;
                    SilentSync = silentSync;
                }

                [DataMember]
                public int Id { get; private set; }

                [DataMember]
                public string Name { get; private set; }

                [DataMember]
                public bool AllowFileDownloadWhileOpen { get; private set; }

                [DataMember]
                public int AutoSyncInterval { get; private set; }

                [DataMember]
                public bool KeepsFilesOpen { get; private set; }

                [DataMember]
                public bool SuppressLockNotifications { get; private set; }

                [DataMember]
                public bool SilentSync { get; private set; }
            }
        }

        #endregion
    }
}
