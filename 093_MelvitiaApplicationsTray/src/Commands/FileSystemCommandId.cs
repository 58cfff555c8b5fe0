/*
 * Compile-time string command identifiers that share one dotted prefix, so they can be used as
 * switch cases and attribute arguments.
 */
namespace Melvitia.Applications.Tray.Commands
{
    static class FileSystemCommandId
    {
        public const string ViewOnline = "DesktopConnector.ViewOnline";
        public const string Lock = "DesktopConnector.Lock";
        public const string Unlock = "DesktopConnector.Unlock";
    }
}
