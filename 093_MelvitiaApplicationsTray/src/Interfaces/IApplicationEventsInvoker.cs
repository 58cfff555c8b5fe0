/*
 * Raising side of IApplicationEvents, with one invoke method for each of its two events.
 */
using System;

namespace Melvitia.Applications.Tray.Interfaces
{
    internal interface IApplicationEventsInvoker
    {
        void InvokeExiting(ExitingEventArgs args);
        void InvokeUnhandledContinuableException(Exception ex);
    }
}
