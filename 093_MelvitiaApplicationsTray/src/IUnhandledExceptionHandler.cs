/*
 * Receives an exception along with a flag saying whether the application should terminate.
 */
using System;

namespace Melvitia.Applications.Tray
{
    internal interface IUnhandledExceptionHandler
    {
        void OnUnhandledException(Exception e, bool terminateApp);
    }
}
