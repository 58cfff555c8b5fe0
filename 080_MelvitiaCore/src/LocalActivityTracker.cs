/*
 * Counts local activities in progress with an interlocked counter and lets callers wait
 * asynchronously until the count returns to zero; each disposer from CreateLocalActivity
 * decrements the counter when disposed.
 */
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Nito.AsyncEx;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    public sealed class LocalActivityTracker : ILocalActivityTracker
    {
        private int _amountOfLocalActivity = 0;
        readonly AsyncAutoResetEvent _localActivityEnded = new AsyncAutoResetEvent(false);

        public IDisposable CreateLocalActivity()
        {
            Interlocked.Increment(ref _amountOfLocalActivity);
            return new ActionDisposer(DecrementLocalActivity, false);
        }

        private void DecrementLocalActivity()
        {
            // Only the transition to zero signals. An auto-reset event stays set when nobody is
            // waiting, so the next waiter passes once and then rechecks the count.
            if (Interlocked.Decrement(ref _amountOfLocalActivity) == 0)
            {
                _localActivityEnded.Set();
            }
        }

        public async Task<bool> WaitUntilNoLocalActivityAsync(CancellationToken ct)
        {
            bool hadToWait = false;
            // The counter is rechecked after every wake-up because new activity can start between
            // the signal and the check; the method returns true only if it had to wait at least
            // once.
            while (_amountOfLocalActivity > 0)
            {
                hadToWait = true;
                await _localActivityEnded.WaitAsync(ct);
                ct.ThrowIfCancellationRequested();
            };

            return hadToWait;
        }
    }
}
