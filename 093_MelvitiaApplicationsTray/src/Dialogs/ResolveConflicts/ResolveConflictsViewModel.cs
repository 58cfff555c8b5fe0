/*
 * Presents one conflict resolution to a dialog: its descriptions, its local and remote paths and
 * icons, and the list of actions. Clicking an action stores that action's resolve delegate in
 * Resolve and asks the view to close, so a caller reads Resolve afterwards to learn what to run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Applications.Tray.Wpf;
using Melvitia.Core;
using Melvitia.Core.ConflictManagement.ConflictResolutions;

namespace Melvitia.Applications.Tray.Dialogs.ResolveConflicts
{
    internal class ResolveConflictsViewModel
    {
        private readonly ConflictResolution _conflictResolution;

        public ResolveConflictsViewModel(ConflictResolution conflictResolution)
        {
            Check.IsNotNull(conflictResolution, nameof(conflictResolution));
            _conflictResolution = conflictResolution;

            ActionClicked = new DelegateCommand<Core.ConflictManagement.ConflictAction>(OnActionClicked);
            LocalIcon = GetIcon(conflictResolution.Conflict.Local.IsFileOperation, conflictResolution.Conflict.Local.Path);
            RemoteIcon = GetIcon(conflictResolution.Conflict.Remote.IsFileOperation, conflictResolution.Conflict.Remote.Path);
            // Until an action is clicked, Resolve yields an already completed task holding a
            // status built from true.
            Resolve = () => Task.FromResult(new SyncManipulationCompletionStatus(true));
        }

        public System.Windows.Media.Imaging.BitmapSource LocalIcon { get; }

        public System.Windows.Media.Imaging.BitmapSource RemoteIcon { get; }

        public IEnumerable<Core.ConflictManagement.ConflictAction> Actions => _conflictResolution.Actions;

        public DelegateCommand<Core.ConflictManagement.ConflictAction> ActionClicked { get; }

        public Func<Task<SyncManipulationCompletionStatus>> Resolve { get; private set; }

        public string Description => _conflictResolution.Description;

        public string LocalChangeDescription => _conflictResolution.LocalChangeDescription;

        public string RemoteChangeDescription => _conflictResolution.RemoteChangeDescription;

        public string LocalPath => FormatPath(_conflictResolution.Conflict.Local.Path);

        public string RemotePath => FormatPath(_conflictResolution.Conflict.Remote.Path);

        public event EventHandler OnRequestClose;

        /// <summary>
        /// Adds a leading backslash and turns forward slashes into backslashes; for example,
        /// "docs/a.txt" becomes "\docs\a.txt".
        /// </summary>
        private static string FormatPath(RelativePath path)
        {
            return "\\" + path.Value.Replace("/", "\\");
        }

        /// <summary>
        /// Files get a small icon looked up by their extension, and anything else gets the stock
        /// folder icon at large size.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapSource GetIcon(bool isFile, RelativePath itemPath)
        {
            return isFile ? ThumbnailAndIconUtilities.GetIconAsBitmapSource(Path.GetExtension((string)itemPath), ThumbnailAndIconUtilities.IconSize.Small) : ThumbnailAndIconUtilities.IconToBitmapSource(StockIcons.GetStockIcon(StockIcons.SHSTOCKICONID.SIID_FOLDER, StockIcons.IconSize.Large));
        }

        /// <summary>
        /// Resolve is replaced before the close request so that whoever handles the close already
        /// sees the chosen action's delegate.
        /// </summary>
        private void OnActionClicked(Core.ConflictManagement.ConflictAction action)
        {
            Resolve = action.Resolve;
            OnRequestClose?.Invoke(this, new EventArgs());
        }
    }
}
