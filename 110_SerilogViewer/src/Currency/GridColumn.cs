/*
 * Column position and name pair, stored in the ViewState column array.
 */
using System;

namespace SerilogViewer.Currency
{
	public class GridColumn
	{
		public GridColumn() { }
		public int Index { get; set; }
		public string Name { get; set; }
	}
}
