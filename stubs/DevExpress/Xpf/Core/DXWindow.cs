// Stand-in for DevExpress.Xpf.Core.DXWindow (DevExpress WPF controls are not served): a plain WPF window.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }
}
