/*
 * Code-behind for a modal dialog. The help button closes it with a true result and then runs the
 * action the caller supplied. The close button closes it with a false result. Pressing the left
 * button on the title area drags the window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Dialogs.MissingComponents
{
    /// <summary>
    /// Interaction logic for MissingComponentsDialog.xaml
    /// </summary>
    public sealed partial class MissingComponentsDialog : Window
    {
        private readonly Action _goToHelpSite;

        internal MissingComponentsDialog(Action goToHelpSite)
        {
            _goToHelpSite = goToHelpSite;
            InitializeComponent();
        }

        private void OnGoToHelpSiteClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            _goToHelpSite();
        }

        private void OnTitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // WPF's DragMove only works while the left mouse button is held down, which is why
                // the check above guards this call.
                DragMove();
            }
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
