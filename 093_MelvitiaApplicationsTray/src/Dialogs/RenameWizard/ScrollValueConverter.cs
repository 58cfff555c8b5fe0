/*
 * Multi-value WPF converter that negates a scroll offset in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    /// <summary>
    /// Converter to negate scroll values.
    /// </summary>
    public class ScrollValueConverter : IMultiValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // At least two bound values are required, but only the first is read; text that won't
            // parse as a double yields 0.
            if (values.Length > 1 && double.TryParse(values[0].ToString(), out var scrollPosition))
            {
                return scrollPosition * -1;
            }
            return 0d;
        }

        /// <inheritdoc/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is double scrollPosition)
            {
                // The same negated value goes back to both sources, so 40 becomes -40 for each.
                return [scrollPosition * -1, scrollPosition * -1];
            }
            // Input that is not a double leaves both sources unchanged.
            return [Binding.DoNothing, Binding.DoNothing];
        }
    }
}
