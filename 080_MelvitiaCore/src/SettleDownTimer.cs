using Nito.AsyncEx;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    /// <summary>
    /// Represents the <see cref="SettleDownTimer"/> tick event arguments.
    /// </summary>
    public class SettleDownTimerTickEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettleDownTimerTickEventArgs"/> class.
        /// </summary>
        /// <param name="secondsRemaining">The number of seconds remaining in the timer.</param>
        public SettleDownTimerTickEventArgs(int secondsRemaining)
        {
            SecondsRemaining = secondsRemaining;
        }

        /// <summary>
        /// Gets the number of seconds remaining in the timer.
        /// </summary>
        /// <value>
        /// The number of seconds remaining in the timer.
        /// </value>
        public int SecondsRemaining { get; private set; }
    }

    /// <summary>
    /// Represents a "settle down" timer providing functionality to wait for a signal for a limited amount of time.
    /// The timer is typically used to allow IO events to "settle down" and aggregate them before responding to avoid multiple unnecessary actions in response to multiple IO events.
    /// </summary>
    /// <seealso cref="ISettleDownTimer" />
    internal sealed class SettleDownTimer : ISettleDownTimer, IDisposable
    {
        /// <summary>
        /// Represents additional timer state.
        /// </summary>
        private sealed class TimerState
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="TimerState"/> class.
            /// </summary>
            /// <param name="resetEvent">The <see cref="AsyncAutoResetEvent" /> event that can be set to reset the timer.</param>
            /// <param name="seconds">The number of seconds until the timer elapses.</param>
            public TimerState(AsyncAutoResetEvent resetEvent, int seconds)
            {
                AutoResetEvent = resetEvent;
                Seconds = seconds;
            }

            /// <summary>
            /// Gets the <see cref="AsyncAutoResetEvent"/> event that can be set to reset the timer.
            /// </summary>
            /// <value>
            /// The <see cref="AsyncAutoResetEvent"/> event that can be set to reset the timer.
            /// </value>
            public AsyncAutoResetEvent AutoResetEvent { get; }

            /// <summary>
            /// Gets or sets the remaining seconds until the timer elapses.
            /// </summary>
            /// <value>
            /// The remaining seconds until the timer elapses.
            /// </value>
            public int Seconds { get; set; }
        }

        /// <summary>
        /// Occurs when the timer ticks (every second).
        /// </summary>
        public event EventHandler<SettleDownTimerTickEventArgs> TimerTicked;

        /// <summary>
        /// The indicator that this class has been disposed.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// The settle down timer.
        /// </summary>
        private readonly Timer _settleDownTimer;

        /// <summary>
        /// The timer state.
        /// </summary>
        private readonly TimerState _timerState;

        /// <summary>
        /// The refresh jobs reset event.
        /// </summary>
        private readonly AsyncAutoResetEvent _refreshJobsSignal;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettleDownTimer"/> class.
        /// </summary>
        public SettleDownTimer()
        {
            // The event starts unsignalled, so a waiter blocks until StartTimer(0) or the
            // countdown reaching zero sets it; being auto-reset, each Set releases one waiter
            // only.
            _refreshJobsSignal = new AsyncAutoResetEvent(false);
            // The callback reads this same state object, so StartTimer and the callback share one
            // Seconds counter.
            _timerState = new TimerState(_refreshJobsSignal, 0);
            // Created stopped (infinite due time and period); nothing ticks until StartTimer is
            // called.
            _settleDownTimer = new Timer(SettleDownTimerElapsed, _timerState, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Waits for an asynchronous signal for the specified interval of time.
        /// </summary>
        /// <param name="cancellationToken">A cancellation token that represents that this operation should be cancelled if not complete.</param>
        /// <returns>
        /// A task that represents the work queued to execute in the ThreadPool.
        /// </returns>
        public async Task WaitOnSignalAsync(CancellationToken cancellationToken)
        {
            // NOTE: Not a hundred percent Cancellable as the timer will continue to run.
            //       Should not be a problem since the timer stops itself after elapsed.
            await _refreshJobsSignal.WaitAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the seconds left until the timer elapses.
        /// </summary>
        /// <returns>
        /// The seconds left until the timer elapses.
        /// </returns>
        public int GetTimerSeconds()
        {
            // Read without synchronisation while the timer thread may be decrementing it, so the
            // value is only a snapshot.
            return _timerState.Seconds;
        }

        /// <summary>
        /// Starts the timer.
        /// NOTE: You must call signal <see cref="WaitOnSignalAsync(CancellationToken)"/> in order to receive a signal that the timer has expired.
        /// </summary>
        /// <param name="seconds">The time in seconds to wait until the timer elapses.</param>
        public void StartTimer(int seconds)
        {
            // Zero means no settle time: signal at once and stop any countdown still running, so
            // it cannot fire a second Set later.
            if (seconds == 0)
            {
                _timerState.AutoResetEvent.Set();
                _settleDownTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                // A restart while counting overwrites the remaining seconds, so repeated IO events
                // push the signal further out rather than stacking signals.
                _timerState.Seconds = seconds;
                // One-shot timer with no period; each callback rearms it for the next second, so
                // callbacks never overlap.
                _settleDownTimer.Change(TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>
        /// Callback, where every iteration of the timer, elapses.
        /// </summary>
        /// <param name="state">The state from which to obtain seconds left and a signal to reset.</param>
        private void SettleDownTimerElapsed(object state)
        {
            if (state is TimerState timerState)
            {
                // Handlers see the value before the decrement, so a start of 3 reports 3, 2, 1, 0
                // over four seconds.
                TimerTicked?.Invoke(this, new SettleDownTimerTickEventArgs(timerState.Seconds));

                // The signal fires one tick after Seconds reaches zero, so StartTimer(3) signals
                // about four seconds after the call.
                if (timerState.Seconds == 0)
                {
                    // Set before stopping so the waiter is released even if the Change call throws
                    // after disposal.
                    timerState.AutoResetEvent.Set();
                    _settleDownTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                else
                {
                    // Seconds is read and written from the timer thread and StartTimer without a
                    // lock; a concurrent restart can be lost or overwritten by this decrement.
                    timerState.Seconds--;
                    _settleDownTimer.Change(TimeSpan.FromSeconds(1), Timeout.InfiniteTimeSpan);
                }
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // The flag is set before disposal so a second Dispose call returns early instead of
            // disposing the timer twice.
            _isDisposed = true;
            _settleDownTimer.Dispose();
        }
    }
}
