// Stand-in for DevExpress.Xpf.Grid.TreeListColumn (DevExpress WPF controls are not served).
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class TreeListColumn : FrameworkContentElement
    {
    }
}
