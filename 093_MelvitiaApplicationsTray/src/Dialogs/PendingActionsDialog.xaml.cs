/*
 * Shows the pending tasks of a pending-tasks manager through a view model that is built in the
 * constructor and set as the data context. Selection changes in the task grid and the detail grid
 * are copied into typed lists and handed to the view model. The task selection is awaited because
 * the view model handles it asynchronously. On load the window gives the view model its native
 * handle, and on close it disconnects the view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Melvitia.Applications.Tray.ViewModels;
using Melvitia.Server.Core;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Applications.Tray.Dialogs
{
    public partial class PendingActionsDialog : Window
    {
        private readonly PendingActionsDialogViewModel _viewModel;

        public PendingActionsDialog(IPendingTasksManager pendingActionsManager, ICoreLogger coreLogger)
        {
            InitializeComponent();

            _viewModel = new PendingActionsDialogViewModel(pendingActionsManager, coreLogger);

            DataContext = _viewModel;

            Closed += (sender, args) =>
            {
                _viewModel.Disconnect();
            };

            Loaded += (sender, args) =>
            {
                // The handle is read on Loaded because WindowInteropHelper returns a zero handle
                // until the native window exists.
                _viewModel.ParentWindowHandle = new WindowInteropHelper(this).Handle;
            };
        }

        private async void PendingTasksSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selection = new List<PendingActionsDialogViewModel.PendingTask>();
            // A null SelectedItems leaves the list empty, so the view model still receives a
            // selection, just an empty one.
            if (pendingTasksGrid.SelectedItems != null)
                foreach (PendingActionsDialogViewModel.PendingTask item in pendingTasksGrid.SelectedItems)
                    selection.Add(item);

            await _viewModel.SetSelection(selection);
        }

        private void DetailGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selection = new List<PendingActionsDialogViewModel.PendingTaskFile>();
            if (detailGrid.SelectedItems != null)
                foreach (PendingActionsDialogViewModel.PendingTaskFile item in detailGrid.SelectedItems)
                    selection.Add(item);

            _viewModel.SetDetailSelection(selection);
        }
    }
}
