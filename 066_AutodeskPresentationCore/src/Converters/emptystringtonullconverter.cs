/*
 * Binding converter that turns null, empty or whitespace-only values into null and passes any
 * other value through unchanged. It is one-way, since ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Autodesk.PresentationCore.Converters
{
    /// <summary>
    /// Converter for displaying NULL for empty strings
    /// </summary>
    public class EmptyStringToNullConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // The test runs on the value's string form, so a non-string whose ToString is blank
            // also becomes null.
            if (o == null || string.IsNullOrWhiteSpace(o.ToString()))
            {
                return null;
            }

            return o;
        }
        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
