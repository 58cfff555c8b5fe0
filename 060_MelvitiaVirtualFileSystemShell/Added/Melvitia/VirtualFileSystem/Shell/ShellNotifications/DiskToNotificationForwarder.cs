using System;
using System.IO;
using Directory = System.IO.Directory;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.NamespaceExtension.Contracts;

namespace Melvitia.VirtualFileSystem.Shell.ShellNotifications
{
    /// <summary>
    /// Watches the workspace folder and its subfolders and tells the shell of each file or folder
    /// created, changed, deleted or renamed there, so that the drive's views follow the disk.
    /// </summary>
    internal sealed class DiskToNotificationForwarder : IDiskToNotificationForwarder, IDisposable
    {
        private readonly FolderPath _workspaceLocation;
        private readonly IRootedShellNotificationSender _sender;
        private readonly ILogger _logger;
        private FileSystemWatcher? _watcher;

        public DiskToNotificationForwarder(INseOptions nseOptions, IRootedShellNotificationSender sender, ILogger logger)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));
            Check.IsNotNull(sender, nameof(sender));

            _workspaceLocation = nseOptions.WorkspaceLocation;
            _sender = sender;
            _logger = logger;
        }

        /// <summary>A second Start while watching does nothing.</summary>
        public void Start()
        {
            if (_watcher is not null)
            {
                return;
            }

            var watcher = new FileSystemWatcher(_workspaceLocation.Value)
            {
                IncludeSubdirectories = true,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.Attributes,
            };
            watcher.Created += OnCreated;
            watcher.Deleted += OnDeleted;
            watcher.Changed += OnChanged;
            watcher.Renamed += OnRenamed;
            watcher.Error += OnError;
            watcher.EnableRaisingEvents = true;
            _watcher = watcher;
        }

        public void Stop()
        {
            var watcher = _watcher;
            _watcher = null;
            if (watcher is null)
            {
                return;
            }

            watcher.EnableRaisingEvents = false;
            watcher.Created -= OnCreated;
            watcher.Deleted -= OnDeleted;
            watcher.Changed -= OnChanged;
            watcher.Renamed -= OnRenamed;
            watcher.Error -= OnError;
            watcher.Dispose();
        }

        public void Dispose() => Stop();

        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            Forward(Directory.Exists(e.FullPath) ? SHCNE.SHCNE_MKDIR : SHCNE.SHCNE_CREATE, e.FullPath);
        }

        /// <summary>What was deleted is gone, so whether it was a folder is unknown: both are sent.</summary>
        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Forward(SHCNE.SHCNE_DELETE, e.FullPath);
            Forward(SHCNE.SHCNE_RMDIR, e.FullPath);
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            Forward(Directory.Exists(e.FullPath) ? SHCNE.SHCNE_UPDATEDIR : SHCNE.SHCNE_UPDATEITEM, e.FullPath);
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            Forward(Directory.Exists(e.FullPath) ? SHCNE.SHCNE_RENAMEFOLDER : SHCNE.SHCNE_RENAMEITEM, e.OldFullPath, e.FullPath);
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            // Events were lost (the watcher's buffer overflowed): the whole workspace is refreshed.
            _logger?.Log(LogType.Warning, null, null, e.GetException(), "Watching {Workspace} lost events", _workspaceLocation.Value);
            Forward(SHCNE.SHCNE_UPDATEDIR, _workspaceLocation.Value);
        }

        private void Forward(SHCNE eventId, string path, string? newPath = null)
        {
            try
            {
                _sender.Send(eventId, new FileSystemPath(path), newPath is null ? null : new FileSystemPath(newPath));
            }
            catch (Exception ex)
            {
                // A failed notification must not stop the watcher's thread.
                _logger?.Log(LogType.Warning, null, null, ex, "Unable to notify the shell of {EventId} for {Path}", eventId, path);
            }
        }
    }
}
