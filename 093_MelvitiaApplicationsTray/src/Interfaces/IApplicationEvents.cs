/*
 * Application-wide events for exiting and for exceptions the app can continue past.
 */
using System;

namespace Melvitia.Applications.Tray.Interfaces
{
    internal interface IApplicationEvents
    {
        event Action<ExitingEventArgs> Exiting;
        event Action<Exception> UnhandledContinuableException;
    }
}
