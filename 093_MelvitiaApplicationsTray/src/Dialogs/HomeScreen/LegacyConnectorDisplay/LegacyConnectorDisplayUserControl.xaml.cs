using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.LegacyConnectorDisplay
{
    /// <summary>
    /// The home screen's view of the legacy connectors' pending actions.
    /// </summary>
    internal partial class LegacyConnectorDisplayUserControl : UserControl
    {
        public LegacyConnectorDisplayUserControl(LegacyConnectorDisplayViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
