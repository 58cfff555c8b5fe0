/*
 * Shows a control only when the bound project availability equals the availability named in the
 * converter parameter, which is parsed case-insensitively. The control is collapsed when the value
 * is not an availability, when the parameter is not a string or does not parse, or when the two
 * differ.
 */
using Melvitia.Applications.Tray.Dialogs.ProjectSelection;
using System;
using System.Windows;
using System.Windows.Data;

namespace Melvitia.Applications.Tray.Wpf.Converters
{
    [ValueConversion(typeof(ProjectAvailability), typeof(Visibility))]
    internal sealed class AvailabilityToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is ProjectAvailability projectAvailability) || !(parameter is string visibleAvailableString))
            {
                return Visibility.Collapsed;
            }

            if (!Enum.TryParse(visibleAvailableString, true, out ProjectAvailability expectedAvailability))
            {
                return Visibility.Collapsed;
            }

            return projectAvailability == expectedAvailability ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: converting back always throws.
            throw new NotSupportedException();
        }
    }
}
