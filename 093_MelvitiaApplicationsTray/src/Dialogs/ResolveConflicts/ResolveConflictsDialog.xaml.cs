/*
 * A window that shows a conflict-resolution view model and closes itself when that view model
 * raises OnRequestClose.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.ResolveConflicts
{
    /// <summary>
    /// Interaction logic for ResolveConflictsDialog.xaml
    /// </summary>
    internal partial class ResolveConflictsDialog : Window
    {
        private readonly ResolveConflictsViewModel _viewModel;

        public ResolveConflictsDialog(ResolveConflictsViewModel viewModel)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));
            _viewModel = viewModel;
            // The data context and close handler are set before InitializeComponent loads the
            // markup, so the view model is in place when the bindings are first evaluated.
            this.DataContext = _viewModel;
            _viewModel.OnRequestClose += (s, e) => Close();
            InitializeComponent();
        }
    }
}
