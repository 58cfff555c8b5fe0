/*
 * Adds an extension that packs an exit's exception, source and manual flag into ExitingEventArgs
 * and raises it through the invoker in one call.
 */
using System;
using Melvitia.Applications.Tray.Interfaces;

namespace Melvitia.Applications.Tray.Implementations
{
    internal static class ApplicationEventsUtils
    {
        public static void InvokeExiting(this IApplicationEventsInvoker invoker, Exception? Exception, string Source, bool IsManualExit)
        {
            var args = new ExitingEventArgs(Exception, Source, IsManualExit);
            invoker.InvokeExiting(args);
        }
    }
}
