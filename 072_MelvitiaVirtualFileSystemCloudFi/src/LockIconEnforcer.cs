/*
 * Collects the paths of files changed locally and, once changes pause for a second, writes a
 * lock-status property for each path the drive reports as locked by the current user. The event
 * handler adds the path to a shared set and restarts a one-shot timer. The timer callback signals
 * an async auto-reset event, and a loop started in the constructor waits on that event. When
 * woken, the loop looks up extended info for the queued paths, writes the property where needed
 * and clears them. Dispose stops the timer and unsubscribes from the dispatcher.
 */
using Autodesk.Common;
using Autodesk.Common.Collections;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using Melvitia.VirtualFileSystem.Contracts;
using Nito.AsyncEx;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal sealed class LockIconEnforcer : ILockIconEnforcer
    {
        /// <summary>
        /// Set by Dispose; the loop reads it before each wait.
        /// </summary>
        private bool _disposed = false;

        private readonly IMountedDrive _drive;
        private readonly IWriteOnlyCustomPropertyManager _propertyManager;
        private readonly IVirtualFileSystemDispatcher _dispatcher;

        private readonly Timer _settleDownTimer;
        private readonly AsyncAutoResetEvent _refreshSignal;

        /// <summary>
        /// The set ignores duplicate adds, so many updates to one file in a burst produce at most
        /// one property write.
        /// </summary>
        private readonly ConcurrentSet<FileSystemPath> _pathsToUpdate = new ConcurrentSet<FileSystemPath>();

        public LockIconEnforcer(IMountedDrive drive,
            IWriteOnlyCustomPropertyManager propertyManager,
            IVirtualFileSystemDispatcher dispatcher)
        {
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(propertyManager, nameof(propertyManager));
            Check.IsNotNull(dispatcher, nameof(dispatcher));

            _drive = drive;
            _propertyManager = propertyManager;
            _dispatcher = dispatcher;

            _refreshSignal = new AsyncAutoResetEvent(false);
            // The timer is created disabled, and the reset event is passed as its state so the
            // static callback can signal it.
            _settleDownTimer = new Timer(SettleDownTimerElapsed, _refreshSignal, Timeout.Infinite, Timeout.Infinite);

            // The loop starts here and the constructor does not wait for it; it stays parked until
            // the timer first fires.
            EnforceLockIconsAfterSettled().AwaitTaskToPropagateExceptions();

            _dispatcher.FileUpdatedLocally += Dispatcher_FileUpdatedLocally;
        }

        private void Dispatcher_FileUpdatedLocally(object sender, FileEventArgs e)
        {
            _ = _pathsToUpdate.Add(e.Path);
            // Each update restarts a one-shot, one-second countdown, so updates at 0.0s, 0.5s and
            // 0.9s fire the timer once, at 1.9s.
            _ = _settleDownTimer.Change(TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
        }

        private async Task EnforceLockIconsAfterSettled()
        {
            while (!_disposed)
            {
                // Because the event is auto-reset, several Set calls before this wait collapse
                // into a single wake.
                await _refreshSignal.WaitAsync().ConfigureAwait(false);
                FileSystemPath[] paths = _pathsToUpdate.ToArray();
                var fileSystemObjectExtendedInformations = _drive.GetFileSystemExtendedInfos(_pathsToUpdate);
                foreach (FileSystemPath path in paths)
                {
                    if (fileSystemObjectExtendedInformations.TryGetValue(path, out Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation info)
                        && info.FileLockInformation.LockStatus == FileLockStatus.LockedByMe)
                    {
                        await _propertyManager.SetLockStatusPropertyAsync(path, info.FileLockInformation).ConfigureAwait(false);
                    }
                    // A path is dropped whether or not a lock was found, so unlocked or unknown
                    // paths are not retried.
                    _ = _pathsToUpdate.Remove(path);
                }
            }
        }

        private static void SettleDownTimerElapsed(object state)
        {
            (state as AsyncAutoResetEvent)?.Set();
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            _settleDownTimer.Dispose();
            _dispatcher.FileUpdatedLocally -= Dispatcher_FileUpdatedLocally;
        }
    }
}
