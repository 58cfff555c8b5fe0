using System;
using System.ComponentModel;
using System.Windows;

namespace Melvitia.Wpf.Utils;

/// <summary>
/// Checks for code that may only run in the XAML designer.
/// </summary>
public static class WpfUtils
{
    /// <summary>Throws unless the code runs in the XAML designer.</summary>
    public static void ValidateIsInDesignMode()
    {
        if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        {
            throw new InvalidOperationException("This is only meant to be used by the XAML designer.");
        }
    }
}
