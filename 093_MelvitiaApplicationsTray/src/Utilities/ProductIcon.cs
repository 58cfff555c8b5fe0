namespace Melvitia.Applications.Tray.Utilities
{
    using System.Drawing;

    /// <summary>
    /// The product's icon. The branding names the product by a string only, so the icon is the tray's own
    /// Tray_Icon resource, or the system's application icon where that resource is absent.
    /// </summary>
    internal static class ProductIcon
    {
        internal static Icon Get() => Properties.Resources.Tray_Icon ?? SystemIcons.Application;
    }
}
