/*
 * Code-behind that only loads the control's XAML markup.
 */
using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen;

public partial class NoEntitlementControl : UserControl {
    public NoEntitlementControl() {
        InitializeComponent();
    }
}
