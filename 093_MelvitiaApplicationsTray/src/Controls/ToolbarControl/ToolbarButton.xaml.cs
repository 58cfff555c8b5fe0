/*
 * Code-behind for a single toolbar button control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Controls.ToolbarControl
{
    /// <summary>
    /// Interaction logic for ToolbarButton.xaml
    /// </summary>
    public partial class ToolbarButton : UserControl
    {
        public ToolbarButton()
        {
            InitializeComponent();
        }
    }
}
