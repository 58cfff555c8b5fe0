namespace FileSystemMonitor.Core.EaseFilter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Principal;
    using System.Text;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.Common.Utilities.Process;
    using global::EaseFilter.CommonObjects;
    using global::EaseFilter.FilterControl;
    using MessageType = global::EaseFilter.FilterControl.FilterAPI.MessageType;
    using SdkWinData = global::EaseFilter.CommonObjects.WinData;

    /// <summary>
    /// The file system filter driver behind <see cref="FilterDriverApi"/>: it watches the monitored folders and
    /// turns each file I/O message of the driver into an <see cref="ObjectEventArgs"/>, after the process and
    /// file-name filters of the configuration.
    /// </summary>
    internal sealed class FilterDriver : IFilterDriver
    {
        private const uint FileAttributeHidden = 0x2;
        private const uint FileAttributeDirectory = 0x10;

        private readonly IProcessRetriever _processRetriever;
        private readonly ProcessMgr _processMgr;
        private readonly PrepareFilesForOpenMgr _prepareFilesForOpenMgr = new PrepareFilesForOpenMgr();
        private IFilterDriverApiNotifications _notifications;

        public FilterDriver(IProcessRetriever processRetriever)
        {
            Check.IsNotNull(processRetriever, nameof(processRetriever));
            _processRetriever = processRetriever;
            _processMgr = new ProcessMgr(processRetriever);
            _processMgr.ProcessExitedWhichFiredFileEvents += (s, e) =>
                _notifications?.OnProcessExitedWhichFiredFileEvents(new FileSystemMonitor.Core.ProcessEventArgs(e.ProcessInfo.ProcessId, e.ProcessInfo.ProcessName));
        }

        public IFilterDriverApiNotifications FilterDriverAPINotificationInterface
        {
            set => _notifications = value;
        }

        public bool IsFilterStarted { get; private set; }

        public void Install()
        {
            if (!FilterAPI.InstallDriver())
            {
                throw new InvalidOperationException("The file system filter driver could not be installed.");
            }
        }

        public void UnInstall() => FilterAPI.UnInstallDriver();

        public void Start()
        {
            if (!FilterAPI.StartFilter(OnFilterMessage))
            {
                throw new InvalidOperationException("The file system filter driver could not be started.");
            }

            IsFilterStarted = true;
        }

        public void Stop()
        {
            FilterAPI.StopFilter();
            IsFilterStarted = false;
        }

        public void PrepareFilesForOpen(IList<string> prepareFiles) => _prepareFilesForOpenMgr.PrepareFilesForOpen(prepareFiles);

        /// <summary>
        /// Replaces the watched folders and the process configurations. The users' names are not given to the
        /// driver: events reach a folder's callback only for its registering user (the monitor checks that).
        /// </summary>
        public void SetFilterConfiguration(IList<MonitorFolder> monitorFolders, IList<string> machineUserNames, GlobalProcessConfig globalProcessConfig,
            HashSet<ProcessConfig> includedAppConfigs, HashSet<ProcessConfig> defaultOverrideAppConfigs, HashSet<ProcessConfig> excludedAppConfigs)
        {
            _processMgr.SetProcessConfigs(globalProcessConfig, includedAppConfigs, defaultOverrideAppConfigs, excludedAppConfigs);
            FilterAPI.ResetConfigData();
            foreach (var folder in monitorFolders)
            {
                FilterAPI.AddFileFilterRule(Path.Combine(folder.Path, "*"));
            }
        }

        public void Dispose()
        {
            Stop();
            _processMgr.Dispose();
            _prepareFilesForOpenMgr.Dispose();
        }

        private void OnFilterMessage(FilterAPI.MessageSendData message)
        {
            try
            {
                var args = ToObjectEvent(message);
                if (args != null)
                {
                    _notifications?.OnObjectEvent(args);
                }
            }
            catch (Exception ex)
            {
                // A failure handling one message must not stop the driver's notifications.
                Logging.Logger?.Log(LogType.Error, null, null, ex, "Error handling a filter driver message for {FilePath}", message.FileName);
            }
        }

        /// <summary>
        /// The event a message stands for, or null when it is filtered out or means nothing to the monitor.
        /// </summary>
        private ObjectEventArgs ToObjectEvent(FilterAPI.MessageSendData message)
        {
            if (message.Status != (uint)NtStatus.Status.Success || _processMgr.FilterProcess(message.ProcessId, out var processInfo))
            {
                return null;
            }

            var config = processInfo.ProcessCfg;
            if (config != null && !config.EnableEvents)
            {
                return null;
            }

            var path = message.FileName;
            var isFolder = (message.FileAttributes & FileAttributeDirectory) != 0;
            var properties = new Dictionary<string, string>();
            ObjectEventArgs.EventType eventType;
            var stage = ObjectEventArgs.StageType.Post;
            switch ((MessageType)message.MessageType)
            {
                case MessageType.PRE_CREATE:
                    if (isFolder || !ShouldSyncOnOpen(path, processInfo, message))
                    {
                        return null;
                    }

                    eventType = ObjectEventArgs.EventType.Open;
                    stage = ObjectEventArgs.StageType.Pre;
                    break;

                case MessageType.POST_CREATE:
                    eventType = message.CreateStatus == (uint)SdkWinData.CreateStatus.FILE_OPENED
                        ? ObjectEventArgs.EventType.Open
                        : ObjectEventArgs.EventType.Create;
                    break;

                case MessageType.POST_FASTIO_WRITE:
                case MessageType.POST_CACHE_WRITE:
                case MessageType.POST_NOCACHE_WRITE:
                case MessageType.POST_PAGING_IO_WRITE:
                    eventType = ObjectEventArgs.EventType.Edit;
                    break;

                case MessageType.POST_SET_INFORMATION when message.InfoClass == (uint)SdkWinData.FileInfomationClass.FileRenameInformation:
                    eventType = ObjectEventArgs.EventType.Rename;
                    properties[ObjectEventArgs.PropertyName.RenamedTo.ToString()] = Encoding.Unicode.GetString(message.DataBuffer ?? new byte[0]).TrimEnd('\0');
                    break;

                case MessageType.POST_SET_INFORMATION when message.InfoClass == (uint)SdkWinData.FileInfomationClass.FileDispositionInformation:
                    eventType = ObjectEventArgs.EventType.Delete;
                    break;

                default:
                    return null;
            }

            if (!isFolder && ProcessMgr.FilterFileName(path, processInfo, eventType == ObjectEventArgs.EventType.Open))
            {
                return null;
            }

            processInfo.FileEventFired = true;
            var process = new ObjectEventArgs.ProcessArgs(
                processInfo.ProcessId,
                processInfo.ProcessName,
                config?.KeepsFilesOpen ?? true,
                config?.SyncOnOpenInfo.AllowDownloadOfAlreadyOpenedFile ?? false,
                config?.AutoSyncInfo.IntervalMinutes ?? new AutoSync().IntervalMinutes,
                config?.SuppressLockNotification ?? false,
                config?.SilentSync ?? false);
            return new ObjectEventArgs(
                UserOf(message), path, isFolder ? ObjectEventArgs.ObjectType.Folder : ObjectEventArgs.ObjectType.File, eventType, stage,
                message.TransactionTime > 0 ? DateTime.FromFileTime(message.TransactionTime) : DateTime.Now,
                (message.FileAttributes & FileAttributeHidden) != 0, process, properties);
        }

        /// <summary>
        /// Whether a file about to be opened must be brought up to date first: the process's sync-on-open
        /// setting for the file, the access it asks for, and, for processes that only sync prepared files,
        /// whether the file was prepared.
        /// </summary>
        private bool ShouldSyncOnOpen(string path, ProcessInfo processInfo, FilterAPI.MessageSendData message)
        {
            var name = processInfo.ProcessName;
            var config = processInfo.ProcessCfg;
            if (config != null && !config.SyncOnOpenInfo.SyncFileOnOpen(path))
            {
                return false;
            }

            if (_processMgr.ProcessConfiguredForDesiredAccess(name) && !_processMgr.IsSyncAllowedByDesiredAccess(name, (WinData.DesiredAccess)message.DesiredAccess))
            {
                return false;
            }

            if (_processMgr.ProcessConfiguredForShareAccess(name) && !_processMgr.IsSyncAllowedByShareAccess(name, (WinData.ShareAccess)message.SharedAccess))
            {
                return false;
            }

            return !_processMgr.SyncPreparedFilesOnlyOnOpen_ApplyProcessFilter(name) || _prepareFilesForOpenMgr.CleanupPreparedFileStub(path);
        }

        /// <summary>The account that did the I/O: from the message's SID, else the owner of its process.</summary>
        private string UserOf(FilterAPI.MessageSendData message)
        {
            try
            {
                if (message.Sid != null && message.Sid.Length > 0)
                {
                    return new SecurityIdentifier(message.Sid, 0).Translate(typeof(NTAccount)).Value;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IdentityNotMappedException || ex is SystemException)
            {
            }

            try
            {
                return _processRetriever.GetProcessById((int)message.ProcessId).GetProcessOwner(out var owner) ? owner : string.Empty;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }
    }
}
