/*
 * Raises StartupScanSettled to current subscribers when NotifyStartupScanSettled is called, with
 * itself as sender.
 */
using System;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class StartupScanSettledNotifier : IStartupScanSettledEvents, IStartupScanSettledSender
    {
        public event EventHandler? StartupScanSettled;

        public void NotifyStartupScanSettled()
        {
            StartupScanSettled?.Invoke(this, EventArgs.Empty);
        }
    }
}
