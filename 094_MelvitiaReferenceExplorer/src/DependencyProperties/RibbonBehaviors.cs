/*
 * Provides an attached bool property for a Ribbon that, once the Ribbon has loaded, searches its
 * visual tree to hide the tab row. The search is depth-first and takes the first Grid and the
 * first Line it meets. It shrinks the Grid's second row to zero height and collapses the Line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Melvitia.ReferenceExplorer.DependencyProperties
{
    public static class RibbonBehaviors
    {
        public static readonly DependencyProperty HideRibbonTabsProperty =
            DependencyProperty.RegisterAttached("HideRibbonTabs", typeof(bool),
                typeof(RibbonBehaviors), new UIPropertyMetadata(false, OnHideRibbonTabsChanged));

        public static bool GetHideRibbonTabs(DependencyObject obj) => (bool)obj.GetValue(HideRibbonTabsProperty);

        public static void SetHideRibbonTabs(DependencyObject obj, bool value) 
            => obj.SetValue(HideRibbonTabsProperty, value);

        private static void OnHideRibbonTabsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Ribbon ribbon)
            {
                // The template's visual tree only exists after loading, so the search is put off
                // until Loaded.
                ribbon.Loaded += RibbonLoaded;
            }
        }

        private static void RibbonLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not Ribbon ribbon) return;
            var grid = GetChildOfType<Grid>(ribbon);
            if (grid != null)
            {
                // Needs the first Grid found to have at least two rows; the row at index 1 is the
                // one shrunk to zero.
                grid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel); // Set to 0px
            }

            var lineElement = GetChildOfType<Line>(ribbon);
            if (lineElement != null)
            {
                lineElement.Visibility = Visibility.Collapsed;
            }
        }

        private static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Pre-order depth-first search: each child is tested before its own descendants, and
            // the first match ends the search. A null input or no match yields null.
            if (depObj == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child is T t) return t;

                var childOfChild = GetChildOfType<T>(child);
                if (childOfChild != null) return childOfChild;
            }
            return null;
        }
    }
}
