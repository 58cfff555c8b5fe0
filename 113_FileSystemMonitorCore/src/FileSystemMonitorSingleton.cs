/*
 * Keeps one process-wide monitor that ties the filter driver API to the folders each calling
 * process owner registers, and passes driver events back to callers. Registration, a configuration
 * reload, a change of active machine users and the exit of a registered process all lead into
 * ApplyConfiguration. Under one lock it refreshes the active users, merges and de-nests their
 * folders, and pushes the result to the driver, but only while the filter is started. Driver
 * object events come back through the nested notification class: they are raised as ObjectEvent,
 * then routed to the callback of the first matching folder of each active owner. Instance builds
 * the monitor lazily; DisposeInstance stops the driver, releases user tracking and installs a
 * fresh Lazy.
 */
using Autodesk.Common.Collections;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Process;
using FileSystemMonitor.Core.Internal;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace FileSystemMonitor.Core
{
    public sealed class FileSystemMonitorSingleton : IDisposable
    {
        #region Constructor and Instance members

        #region Monitor Managers

        /// <summary>
        /// A relative default path. SetConfigurationLocation replaces it only with a path that
        /// exists, and UpdateConfigurationFromFile rereads whatever path it holds.
        /// </summary>
        private string _configurationFilePath = "FileSystemMonitorConfig.v3.xml";

        /// <summary>
        /// Set in the constructor and afterwards replaced only inside ApplyConfiguration under
        /// _applyFilterDriverCfgLock; GetGlobalProcessFilters reads it under the same lock.
        /// </summary>
        private Configuration _configuration;

        private readonly FilterDriverAPINotifications _filterDriverAPINotifications;
        // ReSharper disable once InconsistentNaming
        private readonly FilterDriverApi _FilterDriverApiInstance;

        private FileSystemMonitorSingleton()
        {
            // An exception thrown here escapes from the Lazy factory. Instance then installs a fresh
            // Lazy so that the next access builds the monitor again.
            _configuration = Configuration.GetConfiguration(_configurationFilePath);

            // The notification object keeps a back reference to this instance so driver callbacks
            // can raise this instance's events and reach its folder registrations.
            _filterDriverAPINotifications = new FilterDriverAPINotifications(this);
            _FilterDriverApiInstance = FilterDriverApi.Instance;
            _FilterDriverApiInstance.FilterDriverAPINotificationInterface = _filterDriverAPINotifications;

            // Detached again in DisposeInstance. Each change of active users reruns
            // ApplyConfiguration, so owners who logged off drop out of the driver configuration.
            _machineUsers.ActiveUsersChangedEvent += MachineUsers_ActiveUsersChangedEvent;
        }

        #region eventing

        void MachineUsers_ActiveUsersChangedEvent(object sender, EventArgs e)
        {
            //if a machine user logs off or changes then ensure that the local user sets are recalculated
            ApplyConfiguration();
        }

        private sealed class FilterDriverAPINotifications : IFilterDriverApiNotifications
        {
            private FileSystemMonitorSingleton fsmsInstance;
            public FilterDriverAPINotifications(FileSystemMonitorSingleton fileSysMonitor)
            {
                fsmsInstance = fileSysMonitor;
            }
            public void OnObjectEvent(ObjectEventArgs args)
            {
                // ObjectEvent subscribers see every driver event before the per-folder routing
                // below; an exception from a subscriber propagates and skips that routing.
                fsmsInstance.ObjectEvent?.Invoke(fsmsInstance, args);

                fsmsInstance.ProcessMonitoredFolderObjectEvent(args);
            }

            public void OnProcessExitedWhichFiredFileEvents(ProcessEventArgs args)
            {
                fsmsInstance.ProcessExitedWhichFiredFileEvents?.Invoke(fsmsInstance, args);
            }
        }

        #endregion

        #endregion

        #region Logger

        public static ILogger Logger => Logging.Logger;

        /// <summary>
        /// Sets static state, so it also applies to any monitor built after a DisposeInstance.
        /// </summary>
        public static void SetLogger(ILogger logger, bool sendFilterDriverMessagesToViewer)
        {
            Logging.Logger = logger;
            Logging.SendFilterDriverMessagesToViewer = sendFilterDriverMessagesToViewer;
        }

        #endregion

        #region Instancing Management

        /// <summary>
        /// A Lazy built from a factory caches an exception thrown by that factory. Without the swap
        /// in Instance, every later access would rethrow the same failure.
        /// </summary>
        private static Lazy<FileSystemMonitorSingleton> _lazy = new
           Lazy<FileSystemMonitorSingleton>(() => new FileSystemMonitorSingleton());

        public static FileSystemMonitorSingleton Instance
        {
            get
            {
                // The local copy lets CompareExchange replace only this Lazy; if another thread
                // has already installed a new one, that one is left in place.
                var lazy = _lazy;
                try
                {
                    return lazy.Value;
                }
                catch
                {
                    // A failed construction is not kept, so a later access tries again.
                    Interlocked.CompareExchange(ref _lazy,
                        new Lazy<FileSystemMonitorSingleton>(() => new FileSystemMonitorSingleton()), lazy);
                    throw;
                }
            }
        }

        public static void DisposeInstance(bool uninstallFilterDriver)
        {
            // When the monitor was never built there is nothing to stop, so the call returns
            // without constructing one.
            if (!_lazy.IsValueCreated)
            {
                return;
            }
            // Order matters: stop the driver, optionally uninstall it, dispose the driver API,
            // detach and dispose user tracking, then replace the Lazy. Until the last step each
            // Instance access returns this same object.
            Instance.Stop();

            if (uninstallFilterDriver && Instance._FilterDriverApiInstance != null)
            {
                Instance._FilterDriverApiInstance.UnInstall();
            }

            FilterDriverApi.DisposeInstance();
            Instance._machineUsers.ActiveUsersChangedEvent -= Instance.MachineUsers_ActiveUsersChangedEvent;
            Instance._machineUsers.Dispose();
            // The next Instance access runs the constructor again with the default configuration
            // path, not any path set through SetConfigurationLocation.
            _lazy = new Lazy<FileSystemMonitorSingleton>(() => new FileSystemMonitorSingleton());
        }

        #endregion

        #endregion

        #region Events

        public event EventHandler<ObjectEventArgs> ObjectEvent;

        public event EventHandler<ProcessEventArgs> ProcessExitedWhichFiredFileEvents;

        public event EventHandler ShutdownRequested;

        #endregion

        #region Public methods

        /// <summary>
        /// Pairs a process with its owner name. An unknown pid (ArgumentException from
        /// GetProcessById) and a failed owner lookup both surface as InvalidOperationException.
        /// </summary>
        public static ProcessOwner ValidateCallingProcess(int processId)
        {
            Process process;
            try
            {
                process = Process.GetProcessById(processId);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException($"Failure validating calling process.", ex);
            }

            if (!process.GetProcessOwner(out var owner))
            {
                throw new InvalidOperationException($"Failure to obtain owner of the calling process.");
            }

            return new ProcessOwner(process, owner);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Tears down the shared singleton, not just this reference, and leaves the filter
            // driver installed.
            DisposeInstance(false);
        }

        /// <summary>
        /// Applies a stored xml configuration to the current installation.
        /// </summary>
        public void SetConfigurationLocation(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path));
            }
            if (!File.Exists(path))
            {
                throw new ArgumentException("Specified configuration file does not exist: " + path, nameof(path));
            }
            // The path is stored before the reload, so it stays changed even if reading it fails
            // and ShutdownRequested is raised.
            _configurationFilePath = path;

            UpdateConfigurationFromFile();
        }

        public void UpdateConfigurationFromFile()
        {
            Configuration configuration;
            try
            {
                // On failure the current configuration is kept. The error is logged and
                // ShutdownRequested is raised instead of throwing to the caller.
                configuration = Configuration.GetConfiguration(_configurationFilePath);
            }
            catch (Exception ex)
            {
                Logger?.Log(LogType.Error, null, null, ex, $"Unable to Update Configuration from file: {{FilePath}}", _configurationFilePath);
                ShutdownRequested?.Invoke(this, new EventArgs());
                return;
            }
            ApplyConfiguration(configuration);
        }

        public GlobalProcessConfig GetGlobalProcessFilters()
        {
            lock (_applyFilterDriverCfgLock)
            {
                // Taking the lock keeps this read from interleaving with ApplyConfiguration
                // swapping _configuration.
                return _configuration.GlobalProcessConfig;
            }
        }

        /// <summary>
        /// Serializes folder registration, configuration swaps and driver reconfiguration.
        /// </summary>
        private readonly object _applyFilterDriverCfgLock = new object();

        // its assumed that this code is only called from the background manager process, so processID is of the background manager only
        public void SetMonitorFolders(ProcessOwner processOwner, IEnumerable<MonitorFolder> monitorFolders)
        {
            if (processOwner == null)
            {
                throw new ArgumentNullException(nameof(processOwner));
            }
            if (monitorFolders == null)
            {
                throw new ArgumentNullException(nameof(monitorFolders));
            }

            lock (_applyFilterDriverCfgLock)
            {
                // Shortest path first means each folder is tested only against folders already
                // kept. For example, with C:\a and C:\a\b, C:\a is kept first, and C:\a\b is
                // dropped when C:\a reports through ContainsPath that it holds that path.
                var sortedFolders = monitorFolders.OrderBy(fldr => fldr.Path.Length);
                var validatedMonFolders = new List<MonitorFolder>();

                foreach (var folder in sortedFolders)
                {
                    var isDup = false;
                    foreach (var folder2 in validatedMonFolders)
                    {
                        if (folder2.ContainsPath(folder.Path))
                        {
                            isDup = true;
                            break;
                        }
                    }

                    if (!isDup)
                    {
                        validatedMonFolders.Add(folder);
                    }
                }

                // Process_Exited drops every registration for the exited pid and reapplies the
                // configuration.
                EventHandler Process_Exited = this.Process_Exited;

                //  Start watching the process... and when this process goes away, then we need to go away (or at least clear out our'list')
                processOwner.RegisterProcessExitEvent(Process_Exited);

                //  Used in ApplyConfiguration
                _processOwner_to_MonitorFolders.AddOrUpdate(
                    processOwner,
                    validatedMonFolders,
                    (po, flds) => validatedMonFolders);
            }
            // Runs after the lock block is released and takes the same lock again. It merges this
            // owner's list, which replaced any list stored under an equal key, with those of all
            // other owners.
            ApplyConfiguration();
        }

        public void PrepareFilesForOpen(string[] prepareFiles)
        {
            // A null or empty array is a no-op; otherwise the paths are copied into a list for the
            // driver API.
            if ((prepareFiles == null) || (prepareFiles.Length < 1))
            {
                return;
            }
            var fileSet = new List<string>(prepareFiles.Length);
            fileSet.AddRange(prepareFiles);

            _FilterDriverApiInstance.PrepareFilesForOpen(fileSet);
        }

        public void Start()
        {
            // Install precedes Start. ApplyConfiguration runs last so that its IsFilterStarted
            // check passes and already registered folders reach the driver.
            _FilterDriverApiInstance.Install();
            _FilterDriverApiInstance.Start();
            ApplyConfiguration();
        }

        public void Stop()
        {
            // Folder registrations and configuration stay in memory, so a later Start pushes them
            // to the driver again.
            _FilterDriverApiInstance.Stop();
        }

        #endregion

        #region private methods

        private void ProcessMonitoredFolderObjectEvent(ObjectEventArgs args)
        {
            // A file event is matched by its containing directory. For example, C:\data\x.txt is
            // tested against folders as C:\data.
            var objectPath = (args.Object == ObjectEventArgs.ObjectType.Folder) ?
                args.Path : System.IO.Path.GetDirectoryName(args.Path);

            foreach (var procKeyValue in _processOwner_to_MonitorFolders)
            {
                var po = procKeyValue.Key;
                // Owners outside the active user set get no callbacks, even while registered.
                if (!_activeMachineUsersWithMonitoredFolders.Contains(po.Owner))
                {
                    continue;
                }

                var monFolders = procKeyValue.Value;
                foreach (var fld in monFolders)
                {
                    if (fld.ContainsPath(objectPath))
                    {
                        if (fld.Callback == null)
                        {
                            // At most one folder per owner receives the event: the first in list
                            // order whose ContainsPath matches. A match without a callback ends
                            // the search for that owner.
                            break;
                        }
                        fld.Callback.ObjectEventOccurred(args);
                        break;
                    }
                }
            }
        }

        private void ApplyConfiguration(Configuration configuration = null)
        {
            lock (_applyFilterDriverCfgLock)
            {
                if (configuration != null)
                {
                    _configuration = configuration;
                }

                // Refreshing the active users first makes the owner filter below use current
                // sessions.
                DetermineActiveMachineUsersWithMonitoredFolders();

                var monFoldersSet = new HashSet<MonitorFolder>();
                // Holds owner names, not process ids, each listed once ignoring case.
                var procIdList = new List<string>();

                foreach (var procKeyValue in _processOwner_to_MonitorFolders)
                {
                    var po = procKeyValue.Key;
                    if (!_activeMachineUsersWithMonitoredFolders.Contains(po.Owner))
                    {
                        continue;
                    }

                    var monFolders = procKeyValue.Value;
                    foreach (var fld in monFolders)
                    {
                        monFoldersSet.Add(fld);
                        // An owner is listed only when it has at least one folder, so an empty
                        // registration adds nothing.
                        if (!procIdList.Contains(po.Owner, StringComparer.OrdinalIgnoreCase))
                        {
                            procIdList.Add(po.Owner);
                        }
                    }
                }

                // Applies the same shortest-first de-nesting as SetMonitorFolders, now across all
                // active owners, after the HashSet has dropped folders equal by MonitorFolder
                // equality.
                var sortedFolders = (monFoldersSet).OrderBy(fldr => fldr.Path.Length);
                var validatedMonFolders = new List<MonitorFolder>();

                foreach (var folder in sortedFolders)
                {
                    var isDup = false;
                    foreach (var folder2 in validatedMonFolders)
                    {
                        if (folder2.ContainsPath(folder.Path))
                        {
                            isDup = true;
                            break;
                        }
                    }

                    if (!isDup)
                    {
                        //  We do the MonitorFolder.Clone to avoid race conditions
                        //  (in case the item wasn't already cloned, which would have the side-effect of not
                        //  creating a file location mapping, which would therefore make the files not ProcessMonitored)
                        validatedMonFolders.Add((MonitorFolder) folder.Clone());
                    }
                }



                // While the filter is stopped, only _configuration and the active user set change.
                // The driver gets nothing until Start calls this method again.
                if (_FilterDriverApiInstance.IsFilterStarted)
                {
                    Logger?.Log(LogType.Debug, Tags.EventLog, new KeyValuePair<string, string>[] {KeyValuePairUtils.CreateStringPair("File", _configuration.FullFilePathToConfiguration),
                        KeyValuePairUtils.CreateStringPair("LastWrite", _configuration.FullFilePathToConfigurationLastWrite),
                        KeyValuePairUtils.CreateStringPair("Monitored Folder Paths", monFoldersSet?.Select(s => s.MonitorPath) ?? Array.Empty<string>())  },
                        "Applying configuration"); 

                    _FilterDriverApiInstance.SetFilterConfiguration(
                        validatedMonFolders,
                        procIdList,
                        _configuration.GlobalProcessConfig,
                        _configuration.IncludedProcessConfigs,
                        _configuration.DefaultOverrideProcessConfigs,
                        _configuration.ExcludedProcessConfigs
                        );
                }
            }
        }

        /// <summary>
        /// validates that _activeMachineUsersWithMonitoredFolders only contains owners of registered processes that are current users (note currently we are only concerned about the console in session 1)
        /// </summary>
        private void DetermineActiveMachineUsersWithMonitoredFolders()
        {
            var currentUsers = MachineUsers.Active();

            //  validate pids
            foreach (var pid in _processOwner_to_MonitorFolders.Keys)
            {
                // Matched ignoring case, the same comparison the active set uses.
                if (currentUsers.Contains(pid.Owner, StringComparer.OrdinalIgnoreCase))
                {
                    _activeMachineUsersWithMonitoredFolders.Add(pid.Owner);
                }
                else
                {
                    _activeMachineUsersWithMonitoredFolders.Remove(pid.Owner);
                }
            }
        }

        #endregion

        #region Monitor Data Members

        private readonly ConcurrentDictionary<ProcessOwner, List<MonitorFolder>> _processOwner_to_MonitorFolders =
            new ConcurrentDictionary<ProcessOwner, List<MonitorFolder>>();
        private readonly MachineUsers _machineUsers = new MachineUsers();
        private readonly ConcurrentSet<string> _activeMachineUsersWithMonitoredFolders =
            new ConcurrentSet<string>(StringComparer.OrdinalIgnoreCase);

        #endregion


        /// <summary>
        /// Determines what to do when a monitored process exits (based on what we know about our internal data)
        /// Processes shoudl always be 'unregistering' themselves discretely
        /// But we still do this
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            // Only a Process sender is handled; any other sender is ignored.
            var exitedProc = sender as Process;
            if (exitedProc == null)
            {
                return;
            }
            var unregisteredProcess = false;

            // Removes every registration with the exited pid, whatever its owner. Keys returns a
            // snapshot, so removing entries inside the loop is allowed.
            foreach (var po in _processOwner_to_MonitorFolders.Keys.Where(po => po.ProcessId == exitedProc.Id))
            {
                List<MonitorFolder> monFlds = null;
                _processOwner_to_MonitorFolders.TryRemove(po, out monFlds);
                unregisteredProcess = true;
            }

            if (unregisteredProcess)
            {
                // Reapplying only when something was removed avoids reconfiguring the driver for
                // unrelated process exits.
                ApplyConfiguration();
            }
        }
    }

    /// <summary>
    /// Static state set through SetLogger. Logger is null until set, which is why each use goes
    /// through a null-conditional call.
    /// </summary>
    internal static class Logging
    {
        internal static ILogger Logger { get; set; }

        internal static bool SendFilterDriverMessagesToViewer { get; set; }
    }

    /// <summary>
    /// Starts the given stopwatch on construction and stops it on Dispose, so a using block times
    /// its body. The stopwatch is never reset, so repeated uses add to its elapsed time.
    /// </summary>
    public class StopwatchStartAndStop : IDisposable
    {

        public StopwatchStartAndStop(Stopwatch stopwatch)
        {
            Stopwatch = stopwatch;
            Stopwatch.Start();
        }

        public Stopwatch Stopwatch { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A Stopwatch set to null after construction is tolerated here; passing null to the
            // constructor fails at the Start call.
            if (disposing && Stopwatch != null)
            {
                Stopwatch.Stop();
            }
        }
    }
}
