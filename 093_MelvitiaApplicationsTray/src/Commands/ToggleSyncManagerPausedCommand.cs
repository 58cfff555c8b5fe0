/*
 * A shift-click, checkable item that pauses or resumes every mounted drive. Pausing stores the
 * handle that each drive's PauseDrive returns, and resuming disposes all of them and clears the
 * list. A non-null list therefore represents the paused state, and it also drives the check mark.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Autodesk.Extensions;

using Melvitia.Applications.Tray.Properties;
using Melvitia.Core.Drive;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.Commands
{
    internal class ToggleSyncManagerPausedCommand : ShiftClickCommand
    {
        private readonly IDriveSelector _driveSelector;
        /// <summary>
        /// Null means not paused. Otherwise the list holds one entry for each drive that was
        /// mounted at pause time.
        /// </summary>
        private List<IDisposable> _pausedDrivesDisposables;

        public ToggleSyncManagerPausedCommand(IDriveSelector driveSelector)
            : base(CommandId.ToggleSyncManagerPaused, Resources.PauseSyncManagerMenuItemText, RenderedCommandOptions.Checkable)
        {
            Check.IsNotNull(driveSelector, nameof(driveSelector));

            _driveSelector = driveSelector;
        }

        public override string GetName() => Resources.PauseSyncManagerMenuItemText;

        public override bool GetChecked() => IsPaused;

        public override bool CanExecute(object parameter)
        {
            var mountedDrives = _driveSelector.GetMountedDrives();
            // The item is enabled only while at least one drive is mounted, and the check mark
            // does not depend on this.
            return mountedDrives.Any();
        }

        public override void Execute(object parameter) => TogglePaused();

        private void TogglePaused()
        {
            if (IsPaused)
            {
                foreach (var disposable in _pausedDrivesDisposables)
                {
                    disposable.Dispose();
                }

                _pausedDrivesDisposables = null;
            }
            else
            {
                var mountedDrives = _driveSelector.GetMountedDrives();
                // ToList runs the selection immediately, so every drive is paused now. Drives
                // mounted later are not in the list and are not touched on resume.
                _pausedDrivesDisposables = mountedDrives.Select(d => d.PauseDrive()).ToList();
            }
        }

        [MemberNotNullWhen(true, nameof(_pausedDrivesDisposables))]
        private bool IsPaused => _pausedDrivesDisposables != null;
    }
}
