/*
 * Holds the identifier string for the Tray app.
 */
namespace Melvitia.Applications.Tray.Utilities
{
    internal static class MC3Constants
    {
        internal const string TrayApp = "Tray";
    }
}
