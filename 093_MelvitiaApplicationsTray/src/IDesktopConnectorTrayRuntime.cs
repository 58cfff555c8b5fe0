/*
 * Declares the single Run entry point of the tray runtime.
 */
namespace Melvitia.Applications.Tray
{
    internal interface IDesktopConnectorTrayRuntime
    {
        void Run();
    }
}
