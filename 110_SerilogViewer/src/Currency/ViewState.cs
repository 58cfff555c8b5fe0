using System.Collections.Generic; using System.Linq;

namespace SerilogViewer.Currency
{
	// Represents state data to be serialized and stored on app close.
	public class ViewState
	{
		public ViewState()
		{
			// A new state, used when nothing has been stored, starts with auto-scrolling and
			// separate begin and end rows.
			this.EnableAutoScrolling = true;
			this.ShowPerformanceLogBeginAndEnd = true;
		}

		public bool EnableAutoScrolling { get; set; }
		public bool ShowPerformanceLogBeginAndEnd { get; set; }
		public GridColumn[] Columns { get; set; }
		public Filter[] Filters { get; set; }
	}
}
