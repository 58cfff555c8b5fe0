/*
 * Raises the application's exiting and continuable-exception notifications. One object exposes
 * both the subscribable events and the methods that fire them, so whoever holds the invoker side
 * decides what subscribers receive.
 */
using System;
using Melvitia.Applications.Tray.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal sealed class ApplicationEvents : IApplicationEvents, IApplicationEventsInvoker
    {
        /// <summary>
        /// Handlers run synchronously on the caller's thread. With no subscribers, the
        /// null-conditional call does nothing, and an exception thrown by a handler reaches the
        /// caller.
        /// </summary>
        public void InvokeExiting(ExitingEventArgs args)
        {
            Exiting?.Invoke(args);
        }

        public void InvokeUnhandledContinuableException(Exception ex)
        {
            UnhandledContinuableException?.Invoke(ex);
        }

        public event Action<ExitingEventArgs>? Exiting;

        public event Action<Exception>? UnhandledContinuableException;
    }
}
