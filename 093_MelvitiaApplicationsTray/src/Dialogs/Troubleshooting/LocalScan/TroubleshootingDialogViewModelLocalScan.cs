/*
 * Serves as the view model for the local-scan troubleshooting category. It wraps each scan
 * incident in a LocalScanIncident up front and exposes the refresh command handed in by the dialog
 * view model. Its Fix All command can run once per instance and reports the outcome through the
 * supplied callback. When the category reports that the workspace was modified, it sets
 * NeedsRefresh so the view can offer a refresh.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Core.Troubleshooting.LocalScan;
using SyncEngine.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autodesk.Common.Exceptions;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Wpf.Commands;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting.LocalScan
{
    internal sealed class TroubleshootingDialogViewModelLocalScan : TroubleshootingDialogViewModelBaseCategory, IDisposable
    {
        private readonly IScanTroubleshootingCategory _category;
        /// <summary>
        /// Set when Fix All starts and never cleared, so CanFixAll keeps the command disabled for
        /// the rest of this instance's life.
        /// </summary>
        private bool _fixAlreadyStarted;
        private readonly NonConcurrentAsyncCommand _fixAllCommand;
        private readonly Action<TroublehsootingFixActionTakenEventArgs> _onFixActionTaken;
        private bool _needsRefresh;

        public TroubleshootingDialogViewModelLocalScan(
            ISubscription project,
            IScanTroubleshootingCategory category,
            ICommand refreshCommand,
            Action<TroublehsootingFixActionTakenEventArgs> onFixActionTaken) : base(project, category)
        {
            Check.IsNotNull(category, nameof(category));
            Check.IsNotNull(onFixActionTaken, nameof(onFixActionTaken));
            Check.IsNotNull(refreshCommand, nameof(refreshCommand));

            _category = category;
            _onFixActionTaken = onFixActionTaken;
            // ToList builds the wrappers once, so HasIncidents and the view enumerate the same
            // objects.
            LocalScanIncidents = category.ScanIncidents.Select(i => new LocalScanIncident(i, category)).ToList();
            NeedsRefresh = false;

            RefreshCommand = refreshCommand;
            _fixAllCommand = new NonConcurrentAsyncCommand(OnFixAllAsync, CanFixAll);

            // From here on, every WorkspaceModified event sets NeedsRefresh to true; after
            // construction nothing sets it back to false.
            category.WorkspaceModified += OnChanged;
        }

        public IEnumerable<LocalScanIncident> LocalScanIncidents { get; }

        public bool NeedsRefresh
        {
            get
            {
                return _needsRefresh;
            }
            private set
            {
                _needsRefresh = value;
                InvokePropertyChangedEvent(nameof(NeedsRefresh));
            }
        }

        public bool HasIncidents => LocalScanIncidents.Any();

        public ICommand RefreshCommand { get; }

        public ICommand FixAllCommand => _fixAllCommand;

        /// <summary>
        /// Disposes the category only when it implements IDisposable; the dialog view model calls
        /// this when it clears its categories.
        /// </summary>
        public void Dispose()
        {
            (_category as IDisposable)?.Dispose();
        }

        private async Task OnFixAllAsync()
        {
            // The flag is set and CanExecuteChanged is raised before the await, so the command is
            // disabled while fixing and stays disabled afterwards.
            _fixAlreadyStarted = true;
            _fixAllCommand.RaiseCanExecuteChanged();

            try
            {
                // Because of ConfigureAwait(false), the callback below may run off the original
                // thread.
                await _category.FixIncidentsAsync().ConfigureAwait(false);

                var fixAllEventArg = new TroublehsootingFixActionTakenEventArgs(TroublehsootingFixActionTakenEventArgs.FixAllResultType.Success, false);
                _onFixActionTaken(fixAllEventArg);
            }
            catch (WorkspaceScanDatabaseChangedException)
            {
                // A workspace scan database change is reported as RepairWorkspaceError and asks
                // for the dialog to be relaunched; this method does not catch any other exception.
                var fixAllEventArg = new TroublehsootingFixActionTakenEventArgs(TroublehsootingFixActionTakenEventArgs.FixAllResultType.RepairWorkspaceError, true);
                _onFixActionTaken(fixAllEventArg);
            }
        }

        private bool CanFixAll()
        {
            return !_fixAlreadyStarted;
        }

        private void OnChanged(object o, EventArgs e)
        {
            NeedsRefresh = true;
        }
    }
}
