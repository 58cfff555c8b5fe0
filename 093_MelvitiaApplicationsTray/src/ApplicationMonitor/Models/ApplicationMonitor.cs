namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Management;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.Collections;
    using Melvitia.Common.Utilities.Interfaces;
    using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

    /// <summary>
    /// This class handles all events that come from <see cref="IFileWatcher"/>.
    /// It will take incoming events and send them to the correct <see cref="ProcessMonitors.MonitoredProcess"/>.
    /// This class is the main driving force of the Application Monitor feature.
    /// </summary>
    internal class ApplicationMonitor
    {
        /// <summary>
        /// References the application sources that can be retrieved from the cloud
        /// </summary>
        private readonly ApplicationSources _applicationSources;

        /// <summary>
        /// Provides events that say a file was opened or closed
        /// </summary>
        private readonly IFileWatcher _fileWatcher;

        /// <summary>
        /// Provides the ability to call back into Desktop connector from within an application
        /// </summary>
        private readonly IDesktopConnectorService _desktopConnectorService;

        /// <summary>
        /// Used by external monitors to retrieve info about a process.
        /// </summary>
        private readonly IProcessRetriever _processRetriever;

        /// <summary>
        /// Provides a way to log iinformation, warnings, or errors
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Logs errors related to our addin
        /// </summary>
        private readonly IAdpLogger _adpLogger;

        /// <summary>
        /// Each process has a list that it is to monitor. This holds all the monitored processes
        /// </summary>
        private readonly ConcurrentDictionary<int, ProcessMonitors.MonitoredProcess> _processMonitors = new ConcurrentDictionary<int, ProcessMonitors.MonitoredProcess>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationMonitor" /> class.
        /// </summary>
        /// <param name="desktopConnectorService">Provides callbacks into Desktop Connector</param>
        /// <param name="processRetriever">Retrieves any process given it's ID</param>
        /// <param name="applicationSources">Reference to the currently used application sources to monitor</param>
        /// <param name="fileWatcher">Reference to the fileWatcher</param>
        /// <param name="logger">The logger.</param>
        /// <param name="adpLogger">The ADP logger</param>
        /// <exception cref="ArgumentNullException">
        /// desktopConnectorService
        /// or
        /// applicationSources
        /// or
        /// fileWatcher
        /// or
        /// processRetriever
        /// </exception>
        public ApplicationMonitor(IDesktopConnectorService desktopConnectorService, IProcessRetriever processRetriever, ApplicationSources applicationSources, IFileWatcher fileWatcher, ILogger logger, IAdpLogger adpLogger)
        {
            // Logger and adpLogger are not checked; the code uses _logger?. in most places, but
            // some log calls below dereference it directly.
            Check.IsNotNull(desktopConnectorService, nameof(desktopConnectorService));
            Check.IsNotNull(applicationSources, nameof(applicationSources));
            Check.IsNotNull(fileWatcher, nameof(fileWatcher));
            Check.IsNotNull(processRetriever, nameof(processRetriever));

            _logger = logger;
            _adpLogger = adpLogger;
            _applicationSources = applicationSources;
            _fileWatcher = fileWatcher;
            _desktopConnectorService = desktopConnectorService;
            _processRetriever = processRetriever;

            // Subscribing here means events can arrive as soon as construction ends, so every
            // field must already be assigned above.
            fileWatcher.FilesOpened += FileWatcher_FilesOpened;
            fileWatcher.FilesSaved += FileWatcher_FilesSaved;
        }

        /// <summary>
        /// Handles the FilesSaved event of the FileWatcher control.
        /// This method passes the event off to <see cref="OnFileAccessed"/> for all the FileEvents in the e parameter.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Contains the list of all file events</param>
        private void FileWatcher_FilesSaved(object sender, FileEventArgs e)
        {
            OnFileAccessed(e.FileEvents, Currency.FileAccessType.Save);
        }

        /// <summary>
        /// Handles the FilesOpened event of the FileWatcher control.
        /// This method passes the event off to <see cref="OnFileAccessed"/> for all the FileEvents in the e parameter.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Contains the list of all file events</param>
        private void FileWatcher_FilesOpened(object sender, FileEventArgs e)
        {
            OnFileAccessed(e.FileEvents, Currency.FileAccessType.Load);
        }

        /// <summary>
        /// If there is an existing monitor setup for this process, this method will return that.
        /// If this process is not being monitored, a new one will be created.
        /// If this process is not supported (based on it's version), null will be returned.
        /// </summary>
        /// <param name="processId">The process identifier.</param>
        /// <param name="processName">The process name without any extensions.</param>
        /// <returns>The monitor to use when a file is closed within this process that is specified</returns>
        internal ProcessMonitors.MonitoredProcess GetOrCreateMonitoredProcess(int processId, string processName)
        {
            // Lookup is case-insensitive on the process name without extension; an unknown process
            // is logged as an error and yields null.
            ApplicationSource sourceMatch = _applicationSources.GetApplicationSourceByProcessName(processName);
            if (sourceMatch == null)
            {
                this._logger?.Log(
                    LogType.Error,
                    new KeyValuePair<string, string>("Reason", "Missing process configuration").ToEnumerableOfOne(),
                    $"Application Monitor is not monitoring {{ProcessName}}.", processName);
                return null;
            }

            // we are monitoring this application source
            Version version = GetProcessVersion(processId);

            // find the correct ApplicationSpecificVersion for this versions
            ApplicationVersion applicationSpecificVersion = sourceMatch.GetCompatibleVersion(version);
            // A null here means the process version is lower than every MinimumVersion listed, for
            // example 23.0 when the lowest entry is 24.0.
            if (applicationSpecificVersion == null)
            {
                this._logger?.Log(
                    LogType.Debug,
                    new KeyValuePair<string, string>("Reason", $"Version {version} not supported").ToEnumerableOfOne(),
                    $"Application Monitor is not monitoring {{ProcessName}}.", processName);
                return null;
            }

            // A version entry can match yet be switched off by configuration; such processes are
            // logged and skipped rather than falling back to an older entry.
            if (applicationSpecificVersion.IsEnabled == false)
            {
                this._logger?.Log(
                    LogType.Information,
                    new KeyValuePair<string, string>("Reason", $"Version {version} is not enabled for process monitoring").ToEnumerableOfOne(),
                    $"Application Monitor is not monitoring {{ProcessName}}.", processName);
                return null;
            }

            // if this process id is already monitored, this method should just return that process monitor
            ProcessMonitors.MonitoredProcess monitoredProcess = null;
            // One monitor is kept per process id, so later files from the same process reuse the
            // monitor created for its first file.
            if (!_processMonitors.TryGetValue(processId, out monitoredProcess))
            {
                // create a new monitor and track this process
                if (applicationSpecificVersion.MonitorType == MonitorType.SingleDocumentInterface)
                {
                    monitoredProcess = new ProcessMonitors.SdiMonitoredProcess(_desktopConnectorService, _processRetriever, processId, version, sourceMatch, this._logger);
                }
                else if (applicationSpecificVersion.MonitorType == MonitorType.MultipleDocumentInterfaceWithNoCommonParent)
                {
                    monitoredProcess = new ProcessMonitors.MdiMonitoredNoCommonParentProcess(_desktopConnectorService, _processRetriever, processId, version, sourceMatch, this._logger);
                }
                else if (applicationSpecificVersion.MonitorType == MonitorType.MultipleDocumentInterface)
                {
                    monitoredProcess = new ProcessMonitors.MdiMonitoredProcess(_desktopConnectorService, _processRetriever, processId, version, sourceMatch, this._logger);
                }
                else if (applicationSpecificVersion.MonitorType == MonitorType.FileLocking)
                {
                    monitoredProcess = new ProcessMonitors.FileLockingMonitoredProcess(_desktopConnectorService, _processRetriever, processId, version, sourceMatch, this._logger);
                }
                else if (applicationSpecificVersion.MonitorType == MonitorType.CustomInventor)
                {
                    monitoredProcess = new ProcessMonitors.InventorMonitoredProcess(this._desktopConnectorService, _processRetriever, processId, version, sourceMatch, this._logger, this._adpLogger);
                }
                else
                {
                    // An unrecognised monitor type yields null and nothing is tracked or
                    // subscribed.
                    return null;
                }

                // Handlers are attached before the monitor is added to the map so no close event
                // can be missed once it is reachable.
                monitoredProcess.FileClosed += ProcessMonitor_FileClosed;
                monitoredProcess.ProcessClosed += ProcessMonitor_ProcessClosed;
                // TryAdd returns false when another thread added the same id first; in that case
                // this instance is returned but is not kept in the map.
                this._processMonitors.TryAdd(processId, monitoredProcess);
                this._logger.Log(LogType.Information, "{Monitor} is now tracking files opened by {ProcessName}", monitoredProcess.GetType().Name, processName);
            }

            return monitoredProcess;
        }

        /// <summary>
        /// Called when a file is loaded or saved anywhere in any process.
        /// This method decides how to handle this file open or close.
        /// We know what method should handle the file because we track one process per process id.
        /// </summary>
        /// <param name="accessedFiles">The list of accessed files.</param>
        /// <param name="accessType">Indicates if the file has been opened or saved</param>
        private void OnFileAccessed(IEnumerable<FileEvent> accessedFiles, Currency.FileAccessType accessType)
        {
            if (accessedFiles == null)
                return;

            foreach (FileEvent file in accessedFiles)
            {
                ProcessMonitors.MonitoredProcess process = GetOrCreateMonitoredProcess(file.ProcessId, file.ProcessName);
                // Null means the process is unsupported; the event is dropped but still logged
                // below with "<null>" as the monitor name.
                process?.OnFileAccessed(new Currency.AccessedFile(file.FilePath, DateTime.Now, accessType));
                // Saves are also logged with the word "open" because this method handles both
                // access types.
                this._logger.Log(LogType.Information, "{Monitor} has detected a file open of {FileName}", process?.GetType().Name ?? "<null>", file.FilePath.Value);
            }
        }

        /// <summary>
        /// This method is called from a background thread in <see cref="ProcessMonitors.MonitoredProcess"/> when a file is closed.
        /// This method will notify the file watcher that a file was closed within a running process.
        /// </summary>
        /// <param name="sender">The <see cref="ProcessMonitors.MonitoredProcess"/> that detected the close</param>
        /// <param name="e">Indicates what file was closed</param>
        private void ProcessMonitor_FileClosed(object sender, Currency.AccessedFile e)
        {
            var monitoredProc = sender as ProcessMonitors.MonitoredProcess;
            // The sender must be a MonitoredProcess; the file watcher needs its Process to
            // attribute the close.
            Check.IsNotNull(monitoredProc, nameof(sender));
            this._fileWatcher.OnFileClosedWithinRunningProcess(monitoredProc?.Process, e.FullPath);
        }

        /// <summary>
        /// This method is called from a background thread in <see cref="ProcessMonitors.MonitoredProcess"/> when that applications is closed.
        /// The process then is removed from the process monitor for the ApplicationMonitor class. This closes all connections with the
        /// background thread and the process is garbage collected.
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="monitor">The instance of <see cref="ProcessMonitors.MonitoredProcess"/> that is getting garbage collected</param>
        /// <exception cref="ArgumentNullException">monitor</exception>
        private void ProcessMonitor_ProcessClosed(object sender, ProcessMonitors.MonitoredProcess monitor)
        {
            Check.IsNotNull(monitor, nameof(monitor));
            ProcessMonitors.MonitoredProcess process = null;
            // Removal is keyed by process id; if the id was never stored (lost TryAdd race), this
            // is a no-op.
            this._processMonitors.TryRemove(monitor.Process.Id, out process);
            this._logger?.Log(LogType.Information, "Process {ProcessName} has exited", monitor.ApplicationSource.ProcessName);
        }

        /// <summary>
        /// Gets the version of this process.
        /// </summary>
        /// <param name="processId">The ID of the process to get the version information.</param>
        /// <returns>The version of this process or 0.0.0.0 if none can be determined.</returns>
        private static Version GetProcessVersion(int processId)
        {
            Version version = new Version(0, 0, 0, 0);
            string processExePath = GetProcessExePath(processId);
            if (string.IsNullOrWhiteSpace(processExePath) == false)
            {
                // find the version based on the file version of the executable
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(processExePath);
                version = new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
            }

            return version;
        }

        /// <summary>
        /// Gets the EXE path for a given <see cref="Process"/> identifier.
        /// </summary>
        /// <param name="processId">The process unique identifier.</param>
        /// <returns>The EXE path or Empty string if not found.</returns>
        private static string GetProcessExePath(int processId)
        {
            // WMI returns every process; the list is scanned for the id rather than filtered in
            // the query.
            var pathObj =
                new ManagementObjectSearcher("SELECT ExecutablePath, ProcessID FROM Win32_Process")
                    .Get();
            foreach (ManagementBaseObject item in pathObj)
            {
                object id = item["ProcessID"];
                object path = item["ExecutablePath"];
                // ExecutablePath can be null for processes the current user cannot inspect; those
                // rows are skipped.
                if (path != null && id.ToString() == processId.ToString(CultureInfo.InvariantCulture))
                {
                    return path.ToString();
                }
            }

            return "";
        }
    }
}
