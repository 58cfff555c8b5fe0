// Stand-in for DevExpress.Xpf.Grid.TreeListControl (DevExpress WPF controls are not served): a plain
// WPF control that holds its columns; it draws no rows, so a data update has nothing to defer.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class TreeListControl : Control
    {
        public ObservableCollection<TreeListColumn> Columns { get; } = new ObservableCollection<TreeListColumn>();

        public void BeginDataUpdate()
        {
        }

        public void EndDataUpdate()
        {
        }
    }
}
