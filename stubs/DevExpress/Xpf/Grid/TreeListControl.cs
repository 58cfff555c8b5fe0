// Stand-in for DevExpress.Xpf.Grid.TreeListControl (DevExpress WPF controls are not served): a plain
// WPF control that holds its columns and counts nested data updates.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class TreeListControl : Control
    {
        private int _dataUpdateCount;

        public ObservableCollection<TreeListColumn> Columns { get; } = new ObservableCollection<TreeListColumn>();

        public bool IsDataUpdating => _dataUpdateCount > 0;

        public void BeginDataUpdate()
        {
            _dataUpdateCount++;
        }

        public void EndDataUpdate()
        {
            if (_dataUpdateCount > 0)
            {
                _dataUpdateCount--;
            }
        }
    }
}
