/*
 * Code-behind for the attention notification view; it only loads its markup and has no logic of
 * its own.
 */
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.AttentionNotification
{
    /// <summary>
    /// Interaction logic for AttentionNotificationDisplayUserControl.xaml
    /// </summary>
    public partial class AttentionNotificationDisplayUserControl : UserControl
    {
        public AttentionNotificationDisplayUserControl()
        {
            InitializeComponent();
        }
    }
}
