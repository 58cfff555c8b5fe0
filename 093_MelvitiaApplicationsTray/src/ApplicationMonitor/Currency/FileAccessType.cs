/*
 * Marks whether an accessed file was seen being loaded or saved.
 */
namespace Melvitia.Applications.Tray.ApplicationMonitor.Currency
{
    internal enum FileAccessType
    {
        Load,
        Save,
    }
}
