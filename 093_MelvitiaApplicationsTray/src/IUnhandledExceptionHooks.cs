/*
 * Hooks unhandled-exception capture onto a WPF dispatcher, for the whole application or for one
 * thread. Caught exceptions are raised through OnUnhandledException, wrapped in the nested event
 * args.
 */
using System;
using System.Windows.Threading;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray
{
    internal interface IUnhandledExceptionHooks
    {
        event EventHandler<UnhandledExceptionEventArgs> OnUnhandledException;

        void SetupExceptionHandlingForApplication(Dispatcher dispatcher);
        void SetupExceptionHandlingForThread(Dispatcher dispatcher);

        class UnhandledExceptionEventArgs : EventArgs
        {
            public UnhandledExceptionEventArgs(Exception ex)
            {
                // Checked against null up front, so subscribers can read Exception directly.
                Check.IsNotNull(ex, nameof(ex));

                Exception = ex;
            }

            public Exception Exception { get; }
        }
    }
}
