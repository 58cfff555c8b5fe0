/*
 * Code-behind for a user control with no logic of its own; the constructor only loads the layout
 * defined in XAML.
 */
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    /// <summary>
    /// Interaction logic for ActivityDisplayJobTitle.xaml
    /// </summary>
    public partial class ActivityDisplayJobTitle : UserControl
    {
        public ActivityDisplayJobTitle()
        {
            InitializeComponent();
        }
    }
}
