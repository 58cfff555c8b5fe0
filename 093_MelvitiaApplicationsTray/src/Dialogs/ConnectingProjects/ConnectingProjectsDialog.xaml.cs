/*
 * Shows the connecting-projects view model in a window: the view model becomes the data context
 * for the XAML bindings, and any close request it raises closes this window.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Dialogs.ConnectingProjects
{
    /// <summary>
    /// Interaction logic for ConnectingProjectsDialog.xaml
    /// </summary>
    internal partial class ConnectingProjectsDialog : Window
    {
        private readonly ConnectingProjectsViewModel _viewModel;

        public ConnectingProjectsDialog(ConnectingProjectsViewModel viewModel)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));

            _viewModel = viewModel;
            DataContext = _viewModel;

            // The handler ignores sender and arguments, so any raised close request closes the
            // window.
            _viewModel.OnRequestClose += (s, e) => this.Close();

            InitializeComponent();
        }
    }
}
