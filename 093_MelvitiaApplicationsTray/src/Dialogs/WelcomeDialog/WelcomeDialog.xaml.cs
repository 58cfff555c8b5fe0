using System.Windows;

namespace Melvitia.Applications.Tray.Dialogs.WelcomeDialog
{
    /// <summary>
    /// The dialog shown once after the first sign-in.
    /// </summary>
    public partial class WelcomeDialog : Window
    {
        public WelcomeDialog(WelcomeDialogViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
