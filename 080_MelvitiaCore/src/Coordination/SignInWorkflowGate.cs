/*
 * Counts open sign-in workflows and lets callers wait until none remain. Acquire raises the count
 * and returns a handle whose disposal lowers it. WaitUntilIdleAsync shares one completion source,
 * which the release that brings the count to zero completes and clears. Count and signal change
 * only under one lock.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.Coordination
{
    /// <summary>
    /// Ref-counted gate tracking live in-app sign-in workflows (claim /
    /// register-mode transitions). Singleton consumed by the Apps gate and the
    /// shutdown orchestrator.
    /// </summary>
    internal sealed class SignInWorkflowGate : ISignInWorkflowGate
    {
        private readonly object _lock = new object();
        private int _activeCount;
        /// <summary>
        /// Created only when someone waits while the count is above zero; null otherwise.
        /// </summary>
        private TaskCompletionSource<bool> _idleSignal;

        /// <inheritdoc />
        public bool IsActive
        {
            get { lock (_lock) { return _activeCount > 0; } }
        }

        /// <inheritdoc />
        public Task WaitUntilIdleAsync(CancellationToken ct)
        {
            TaskCompletionSource<bool> signal;
            lock (_lock)
            {
                if (_activeCount == 0)
                {
                    return Task.CompletedTask;
                }

                // Waiters during one busy stretch share this instance.
                // RunContinuationsAsynchronously stops their continuations from running inline
                // inside Release.
                _idleSignal ??= new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                signal = _idleSignal;
            }

            // A token that can never be cancelled needs no registration, so the raw task is
            // returned.
            return ct.CanBeCanceled ? WaitWithCancellation(signal.Task, ct) : signal.Task;
        }

        private static async Task WaitWithCancellation(Task awaitable, CancellationToken ct)
        {
            var cancelTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            using CancellationTokenRegistration registration = ct.Register(() => cancelTcs.TrySetCanceled());
            Task winner = await Task.WhenAny(awaitable, cancelTcs.Task).ConfigureAwait(false);
            if (ReferenceEquals(winner, cancelTcs.Task))
            {
                // The token fired first, so this throws OperationCanceledException. The shared
                // signal stays pending for other waiters.
                ct.ThrowIfCancellationRequested();
            }

            await awaitable.ConfigureAwait(false);
        }

        /// <inheritdoc />
        public IDisposable Acquire()
        {
            lock (_lock)
            {
                _activeCount++;
            }

            return new Releaser(this);
        }

        private void Release()
        {
            TaskCompletionSource<bool> signal = null;
            lock (_lock)
            {
                _activeCount--;
                if (_activeCount == 0 && _idleSignal != null)
                {
                    signal = _idleSignal;
                    _idleSignal = null;
                }
            }

            // Completed outside the lock so waiter code never runs while it is held. Because the
            // field was cleared first, the next busy stretch gets a fresh signal.
            signal?.TrySetResult(true);
        }

        private sealed class Releaser : IDisposable
        {
            private SignInWorkflowGate _owner;

            public Releaser(SignInWorkflowGate owner) => _owner = owner;

            public void Dispose()
            {
                SignInWorkflowGate owner = _owner;
                if (owner == null)
                {
                    return;
                }

                // Clearing the owner first makes a second Dispose a no-op, so each handle lowers
                // the count once.
                _owner = null;
                owner.Release();
            }
        }
    }
}
