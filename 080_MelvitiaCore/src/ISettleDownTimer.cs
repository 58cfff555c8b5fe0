/*
 * Disposable timer. StartTimer begins a run of the given seconds, TimerTicked reports ticks, and
 * WaitOnSignalAsync awaits its signal with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    public interface ISettleDownTimer : IDisposable
    {
        event EventHandler<SettleDownTimerTickEventArgs> TimerTicked;

        Task WaitOnSignalAsync(CancellationToken cancellationToken);

        void StartTimer(int seconds);

        int GetTimerSeconds();
    }
}
