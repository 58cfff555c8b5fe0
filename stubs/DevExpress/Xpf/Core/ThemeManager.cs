// Stand-in for DevExpress.Xpf.Core.ThemeManager (DevExpress WPF controls are not served): keeps the
// theme name as an inherited attached property; no themes are drawn.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached(
            "ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetThemeName(DependencyObject obj, string value) => obj.SetValue(ThemeNameProperty, value);

        public static string GetThemeName(DependencyObject obj) => (string)obj.GetValue(ThemeNameProperty);
    }
}
