/*
 * Code-behind for the upload wizard window: it binds to the view model, runs its OnLoaded on the
 * Loaded event, and on close cancels pending work before disposing the view model.
 */
using Melvitia.Applications.Tray.Properties;
using System;
using System.Windows;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    public partial class UploadWizard : Window
    {
        private readonly UploadWizardViewModel _viewModel;

        internal UploadWizard(UploadWizardViewModel vm)
        {
            _viewModel = vm;
            DataContext = vm;
            InitializeComponent();

            Loaded += UploadWizard_Loaded;
        }

        private void UploadWizard_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.OnLoaded();
        }
        protected override void OnClosed(EventArgs e)
        {
            // Cancel must run before Dispose, because cancelling a disposed
            // CancellationTokenSource throws.
            _viewModel.CancelCommand.Execute();

            base.OnClosed(e);

            _viewModel.Dispose();
        }
    }
}
