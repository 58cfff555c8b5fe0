/*
 * Maps a boolean-like value to Visibility in reverse: false gives Visible, and true gives Hidden,
 * or Collapsed when the parameter's text is "Collapsed" in any letter case. Values that cannot be
 * read as a boolean fall back to Visible, and ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Autodesk.PresentationCore.Converters
{
    public class BooleanToVisibilityInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Visible;

            try
            {
                // This parses the value's text, so the string "True" works as well as a bool. A
                // null value or other text throws, the exception is swallowed below, and the
                // result stays Visible.
                var val = bool.Parse(value.ToString());

                if (val)
                {
                    var invisibility = Visibility.Hidden;
                    // otherwise if the param is explicitly set to Collapsed, go with it
                    if (parameter != null)
                    {
                        if (string.Compare(parameter.ToString(), Visibility.Collapsed.ToString(), true) == 0)
                        {
                            invisibility = Visibility.Collapsed;
                        }
                    }
                    visibility = invisibility;
                }
                else
                {
                    visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
