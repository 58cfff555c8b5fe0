/*
 * Code-behind for the settings window: it builds the XAML content, then binds that content to the
 * supplied view model through DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog
    {
        public SettingsDialog(SettingsDialogViewModel settingsDialogViewModel)
        {
            InitializeComponent();
            this.DataContext = settingsDialogViewModel;
        }
    }
}
