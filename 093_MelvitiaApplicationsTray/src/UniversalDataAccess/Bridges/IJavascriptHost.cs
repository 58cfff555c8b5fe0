/*
 * COM-visible dispatch interface, so script in a hosted page can close the host, signal that it is
 * ready, and read the locale.
 */
using System.Runtime.InteropServices;

namespace Melvitia.Applications.Tray.UniversalDataAccess.Bridges
{
    [Guid("34757A9D-C103-482D-9956-08FA08E93FAA")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IJavascriptHost
    {
        void Close();
        void Ready();
        string GetLocale();
    }
}
