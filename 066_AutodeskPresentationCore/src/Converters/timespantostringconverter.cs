/*
 * One-way converter that shows a TimeSpan as its total seconds. The format comes from the binding
 * parameter, or "{0:N6}" when none is given, and null shows as empty text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Autodesk.PresentationCore.Converters
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            if (o == null)
            {
                return string.Empty;
            }

            var format = parameter == null ? "{0:N6}" : parameter.ToString();
            var time = (TimeSpan?)o;
            if (!time.HasValue)
            {
                return string.Empty;
            }

            // The seconds fill {0} and the format string itself fills {1}. Formatting uses the
            // current culture rather than the culture argument, so 1.5 seconds with the default
            // format gives 1.500000 under en-US.
            return string.Format(format, time.Value.TotalSeconds, format);
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
