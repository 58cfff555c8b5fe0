using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace SerilogViewer
{
	/// <summary>
	/// Turns the log grid's columns into the property names offered for a new filter: the text
	/// headers of the columns, in order.
	/// </summary>
	public class FilterPropertyConverter : IValueConverter
	{
		public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is not IEnumerable columns)
				return null;

			return columns.OfType<DataGridColumn>()
			              .Select(c => c.Header as string)
			              .Where(h => !string.IsNullOrEmpty(h))
			              .ToList();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
