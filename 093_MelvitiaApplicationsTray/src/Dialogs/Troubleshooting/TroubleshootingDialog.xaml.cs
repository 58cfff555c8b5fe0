/*
 * Window code-behind for the troubleshooting dialog: it binds the view model, closes when the view
 * model asks, starts loading incidents on initialization and cancels loading when closing.
 */
using Autodesk.Extensions;
using System;
using System.ComponentModel;
using System.Windows;

namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting
{
    public partial class TroubleshootingDialog : Window
    {
        private readonly TroubleshootingDialogViewModel _viewModel;

        internal TroubleshootingDialog(TroubleshootingDialogViewModel viewModel)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));

            DataContext = viewModel;
            _viewModel = viewModel;

            _viewModel.RequestClose += (s, e) =>
            {
                Close();
            };

            InitializeComponent();
        }

        /// <summary>
        /// Because this is async void, an exception that LoadIncidentsAsync rethrows goes to no
        /// caller and surfaces on the window's synchronization context.
        /// </summary>
        protected override async void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            await _viewModel.LoadIncidentsAsync();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            _viewModel.OnClosing();
            base.OnClosing(e);
        }
    }
}
