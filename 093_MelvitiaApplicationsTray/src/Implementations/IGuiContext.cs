using System;
using System.Windows.Threading;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// Runs work on a dedicated GUI thread that has a Dispatcher and a SynchronizationContext.
    /// </summary>
    internal interface IGuiContext
    {
        /// <summary>
        /// Run some code synchronously or asynchronously in some known, ready state in a thread with Dispatcher and
        /// SynchonizationContext objects
        /// </summary>
        /// <param name="isSynchronous">True indicates that main thread is expected to stop and wait for the action to
        /// complete, e.g. if the main thread is out of application context and the only instruction was to execute the
        /// action. False indicates that main thread should continue onward, presumably becoming main application thread.</param>
        /// <param name="parentWindowHandle">Optional parent window handle, purely to be used as the owner of dialogs.
        /// Do not attempt to actually parent the child GUI creation process to the parent window.</param>
        /// <param name="threadInitializer">Code to be run inside the new GUI thread before the execution of the action</param>
        /// <param name="threadAction">Code to be executed synchronously or asynchronously inside the new GUI thread as
        /// the action</param>
        /// <returns>Exception encountered in synchronous mode or thread has not been created, or in asynchronous mode,
        /// null. To skip executing any action, set threadAction to a no-op function (Empty).</returns>
        Exception Run(bool isSynchronous, IntPtr parentWindowHandle, Action<Dispatcher> threadInitializer,
            Action threadAction);
    }
}
