using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection.Analytics;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Wpf.Utils;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    /// <summary>
    /// 
    /// The container for ProjectSelectionWithSearchView
    /// 
    /// </summary>
    public partial class ProjectSelectionWithSearchDialog
    {
        private readonly ProjectSelectionWithSearchViewModel _viewModel;
        private CancellationTokenSource _cts;

        /// <summary>
        /// Suppresses SelectionChanged handling while <see cref="OnViewModelPropertyChanged"/>
        /// is programmatically re-syncing <c>projectGrid.SelectedItems</c>. Using a counter
        /// rather than a boolean flag prevents a nested dispatcher re-entry from clearing
        /// the flag early and processing spurious SelectionChanged events.
        /// </summary>
        private int _pendingSelectionSyncs;

        /// <summary>
        /// 
        /// Constructor
        /// 
        /// </summary>
        /// <param name="viewModel">Project selection view model passed in via import</param>
        internal ProjectSelectionWithSearchDialog(ProjectSelectionWithSearchViewModel viewModel)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));
            _viewModel = viewModel;
            DataContext = viewModel;
            _viewModel.ErrorEncountered += OnErrorEncountered;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            _cts = new CancellationTokenSource();
            LoadAndSyncSelectionAsync(_cts.Token);
        }

        /// <summary>
        /// Started without awaiting from OnInitialized; cancellation is swallowed here, so closing
        /// the dialog early never surfaces an exception.
        /// </summary>
        private async Task LoadAndSyncSelectionAsync(CancellationToken ct)
        {
            try
            {
                await _viewModel.LoadProjectsAsync(ct);
                // Checked again after loading because the dialog may have closed while the await
                // was pending, and the grid must not be touched then.
                ct.ThrowIfCancellationRequested();
                // Raising the counter before re-selecting rows makes ProjectGrid_SelectionChanged
                // ignore the synthetic events, so they are not treated as user clicks.
                ++_pendingSelectionSyncs;
                try
                {
                    SyncDataGridSelection();
                }
                finally
                {
                    --_pendingSelectionSyncs;
                }
                // Focus is queued at Input priority so it runs after the grid has rendered the
                // loaded rows.
                await Dispatcher.InvokeAsync(
                    () => searchBox.Focus(),
                    DispatcherPriority.Input);
            }
            catch (OperationCanceledException)
            {
                // Dialog was closed before loading finished — nothing to do.
            }
        }

        /// <summary>
        /// Rebuilds grid selection from each row's IsSelected flag, the view model being the source
        /// of truth; rows filtered out of Items are left unchanged.
        /// </summary>
        private void SyncDataGridSelection()
        {
            // Copied to a list first because changing SelectedItems while enumerating Items could
            // invalidate the enumeration.
            var entries = projectGrid.Items.OfType<ProjectEntryViewModel>().ToList();

            projectGrid.UnselectAll();

            foreach (var entry in entries)
            {
                if (entry.IsSelected)
                {
                    projectGrid.SelectedItems.Add(entry);
                }
            }
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e?.PropertyName != nameof(ProjectSelectionWithSearchViewModel.SearchText)
                && e?.PropertyName != nameof(ProjectSelectionWithSearchViewModel.IsShowSelectedProjectsToggleChecked))
            {
                return;
            }

            // Counted now but decremented only when the queued work runs, so SelectionChanged
            // events fired by the filter refresh in between are also ignored.
            ++_pendingSelectionSyncs;
            // Queued at Background priority so the grid's Items reflect the new search or toggle
            // filter before selection is rebuilt.
            Dispatcher.InvokeAsync(() =>
            {
                try { SyncDataGridSelection(); }
                finally { --_pendingSelectionSyncs; }
            }, DispatcherPriority.Background);
        }

        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                // Enter key no longer triggers selection path to solve crash issue
            }
        }

        private void OnOkClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ProjectGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignore synthetic selection changes triggered by SyncDataGridSelection.
            if (_pendingSelectionSyncs > 0)
            {
                return;
            }

            // Read before the gesture reaches the view model so the analytics call gets the count
            // from before this click.
            int alreadySelectedCountBefore = _viewModel.SelectedProjects.Count;

            // Snapshot the current row state before the gesture is applied.
            var visibleBefore = projectGrid.Items.OfType<ProjectEntryViewModel>().ToList();
            // Taken before any rows are restored; rowsToRestore is subtracted from this count
            // below to give the effective selection.
            var selectedBefore = projectGrid.SelectedItems.Cast<ProjectEntryViewModel>().ToList();

            // Apply the bulk-click preservation rule. Returns the rows the dialog
            // should undo from its own SelectedItems list so they remain selected.
            var rowsToRestore = _viewModel.UpdateVisibleSelection(visibleBefore, selectedBefore);

            if (rowsToRestore.Count > 0)
            {
                // Removing restored rows from SelectedItems raises SelectionChanged again; the
                // counter stops that nested event from being handled twice.
                ++_pendingSelectionSyncs;
                try
                {
                    foreach (var row in rowsToRestore)
                    {
                        projectGrid.SelectedItems.Remove(row);
                    }
                }
                finally
                {
                    --_pendingSelectionSyncs;
                }
            }

            _viewModel.HandleBulkSelectionGesture(
                e.AddedItems.Count,
                e.RemovedItems.Count,
                visibleBefore.Count,
                selectedBefore.Count - rowsToRestore.Count,
                alreadySelectedCountBefore);
        }

        private void DeselectAll_Click(object sender, RoutedEventArgs e)
        {
            // Captured BEFORE clearing so the analytics payload reports how many
            // rows were already selected when the user asked to clear them.
            int alreadySelectedCountBefore = _viewModel.SelectedProjects.Count;

            ++_pendingSelectionSyncs;
            try
            {
                // Clearing happens under the counter, so SelectionChanged does not run per-row
                // logic or report it as a bulk gesture.
                projectGrid.SelectedItems?.Clear();
            }
            finally
            {
                --_pendingSelectionSyncs;
            }

            _viewModel.TrackDeselectAllClicked(alreadySelectedCountBefore);
        }

        private void OnErrorEncountered(object sender, ProjectSelectionErrorEventArgs e)
        {
            // The error box is owned by this window so it stays on top, and the dialog closes
            // after it since loading cannot continue.
            _ = System.Windows.MessageBox.Show(this, e.Message, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
            Close();
        }

        private void DoCheckRow(object sender, MouseButtonEventArgs e)
        {
            // Clicks on a cell being edited fall through to the grid so editing keeps working.
            if (!(sender is DataGridCell dataGridCell) || dataGridCell.IsEditing)
            {
                return;
            }

            // Rows that cannot accept selection swallow the click, so neither the grid nor this
            // handler can toggle them.
            if (dataGridCell.DataContext is ProjectEntryViewModel projectEntry
                && !projectEntry.CanAcceptSelection)
            {
                e.Handled = true;
                return;
            }

            var dataGridRow = dataGridCell.FindVisualParent<DataGridRow>();
            if (dataGridRow != null)
            {
                // Toggles instead of replacing the selection, so a plain click adds or removes one
                // row without Ctrl.
                dataGridRow.IsSelected = !dataGridRow.IsSelected;
                e.Handled = true;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Fire analytics before any cleanup so the confirmation/cancellation
            // information is still read off the view model unchanged.
            var closedBy = (DialogResult == true)
                ? ProjectSelectDlgClosedBy.Save
                : ProjectSelectDlgClosedBy.Cancel;
            _viewModel.TrackDialogClosed(closedBy);

            // Cancelling stops a pending load; the null check covers a window closed before
            // OnInitialized ran.
            _cts?.Cancel();
            _cts?.Dispose();
            // Handlers are detached because the view model may outlive the window and would
            // otherwise keep it alive.
            _viewModel.ErrorEncountered -= OnErrorEncountered;
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            base.OnClosed(e);
        }
    }
}
