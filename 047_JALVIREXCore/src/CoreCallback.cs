/*
 * Signals and awaits the end of add-in startup with one manual-reset event: StartupComplete sets
 * it, and timed waits or the exposed handle observe it until Dispose.
 */
using System;
using System.Threading;

namespace JALVIREX.Core
{
    internal sealed class CoreCallback : ICoreCallback
    {
        private readonly ManualResetEvent _resetEvent = new ManualResetEvent(false);

        public void StartupComplete()
        {
            _resetEvent.Set();
        }

        public bool WaitForAddInStartupToComplete(TimeSpan timeout)
        {
            return _resetEvent.WaitOne(timeout);
        }

        public void Dispose()
        {
            _resetEvent.Dispose();
        }

        public WaitHandle GetWaitHandleForStartupComplete()
        {
            return _resetEvent;
        }
    }
}
