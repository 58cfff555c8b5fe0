using System.Windows;
using System.Windows.Media;

namespace Melvitia.Wpf.Utils;

/// <summary>
/// Finds elements of a type above or below an element in the visual tree.
/// </summary>
public static class VisualTreeExtensions
{
    /// <summary>The first descendant of the type, depth first; null when there is none.</summary>
    public static T? FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
    {
        int count = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < count; i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);
            if (child is T found)
            {
                return found;
            }

            T? descendant = child.FindVisualChild<T>();
            if (descendant != null)
            {
                return descendant;
            }
        }

        return null;
    }

    /// <summary>The nearest ancestor of the type; null when there is none.</summary>
    public static T? FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
    {
        DependencyObject? parent = VisualTreeHelper.GetParent(child);
        while (parent != null && parent is not T)
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as T;
    }
}
