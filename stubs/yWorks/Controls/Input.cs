// Stand-in for the yWorks viewer input mode (yWorks library not served): it holds which items get tool tips and
// asks its QueryItemToolTip handlers for an item's tool tip.
using System;
using yWorks.Graph;

namespace yWorks.Controls.Input
{
    public interface IInputMode
    {
    }

    public class QueryItemToolTipEventArgs<T> : EventArgs
    {
        public QueryItemToolTipEventArgs(T item) { Item = item; }

        public T Item { get; }
        public bool Handled { get; set; }
        public object ToolTip { get; set; }
    }

    public class GraphViewerInputMode : IInputMode
    {
        public GraphItemTypes ToolTipItems { get; set; }

        public event EventHandler<QueryItemToolTipEventArgs<IModelItem>> QueryItemToolTip;

        internal object QueryToolTip(IModelItem item)
        {
            var args = new QueryItemToolTipEventArgs<IModelItem>(item);
            QueryItemToolTip?.Invoke(this, args);
            return args.Handled ? args.ToolTip : null;
        }
    }
}
