/*
 * Code-behind for a toolbar user control, whose ViewModel property reads and writes the
 * DataContext as a ToolbarViewModel.
 */
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Controls.ToolbarControl
{
    /// <summary>
    /// Interaction logic for Toolbar.xaml
    /// </summary>
    public partial class Toolbar : UserControl
    {
        public Toolbar()
        {
            InitializeComponent();
        }

        internal ToolbarViewModel ViewModel
        {
            // The cast throws InvalidCastException if DataContext holds another type, and returns
            // null while no DataContext is set.
            get => (ToolbarViewModel) DataContext;
            set => DataContext = value;
        }
    }
}
