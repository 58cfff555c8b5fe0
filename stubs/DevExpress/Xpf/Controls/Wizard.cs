// Stand-in for DevExpress.Xpf.Controls.Wizard (DevExpress WPF controls are not served): a plain WPF
// items control that holds the pages.
using System.Windows.Controls;

namespace DevExpress.Xpf.Controls
{
    public class Wizard : ItemsControl
    {
    }
}
