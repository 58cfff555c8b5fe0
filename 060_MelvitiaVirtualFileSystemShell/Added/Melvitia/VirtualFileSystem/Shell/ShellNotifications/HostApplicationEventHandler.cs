using System;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using callback.ShellBoost.Core.WindowsShell;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.VirtualFileSystem.Shell.ShellNotifications
{
    /// <summary>
    /// Follows the mounted drive's events that change how a file is shown (downloaded, download
    /// failed, locked, lock failed) and tells the shell the file was updated, so its status and
    /// icon are read again.
    /// </summary>
    internal sealed class HostApplicationEventHandler : IHostApplicationEventHandler
    {
        private readonly IMountedDrive _mountedDrive;
        private readonly IRootedShellNotificationSender _sender;
        private readonly ILogger _logger;
        private bool _listening;

        public HostApplicationEventHandler(IMountedDrive mountedDrive, IRootedShellNotificationSender sender, ILogger logger)
        {
            Check.IsNotNull(mountedDrive, nameof(mountedDrive));
            Check.IsNotNull(sender, nameof(sender));

            _mountedDrive = mountedDrive;
            _sender = sender;
            _logger = logger;
        }

        /// <summary>A second StartListening while listening does nothing.</summary>
        public void StartListening()
        {
            if (_listening)
            {
                return;
            }

            _mountedDrive.DownloadCompleted += OnDownloadCompleted;
            _mountedDrive.DownloadFailed += OnDownloadFailed;
            _mountedDrive.LockObtained += OnLockObtained;
            _mountedDrive.LockFailed += OnLockFailed;
            _listening = true;
        }

        public void StopListening()
        {
            if (!_listening)
            {
                return;
            }

            _mountedDrive.DownloadCompleted -= OnDownloadCompleted;
            _mountedDrive.DownloadFailed -= OnDownloadFailed;
            _mountedDrive.LockObtained -= OnLockObtained;
            _mountedDrive.LockFailed -= OnLockFailed;
            _listening = false;
        }

        private void OnDownloadCompleted(object sender, FileSystemItemEventArgs e) => Update(e.Path);

        private void OnDownloadFailed(object sender, DownloadFailureEventArgs e) => Update(e.File);

        private void OnLockObtained(object sender, LockObtainedEventArgs e) => Update(e.File);

        private void OnLockFailed(object sender, LockFailureEventArgs e) => Update(e.File);

        private void Update(FilePath path)
        {
            try
            {
                _sender.Send(SHCNE.SHCNE_UPDATEITEM, path);
            }
            catch (Exception ex)
            {
                _logger?.Log(LogType.Warning, null, null, ex, "Unable to notify the shell of an update of {Path}", path?.Value);
            }
        }
    }
}
