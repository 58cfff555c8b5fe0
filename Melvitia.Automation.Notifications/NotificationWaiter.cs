using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>
    /// Handles every published notification and completes the waits whose predicates it
    /// satisfies. Register it as a singleton for <see cref="INotificationWaiter"/> and
    /// <see cref="NotificationWaiterHandler{TNotification}"/> as <c>INotificationHandler&lt;&gt;</c>, so the waits see
    /// what the mediator publishes.
    /// </summary>
    public sealed class NotificationWaiter : INotificationWaiter, INotificationHandler<INotification>
    {
        private readonly object _lock = new object();
        private readonly List<Wait> _waits = new List<Wait>();

        public Task WaitForEventAsync(Func<INotification, bool> eventPredicate, TimeSpan? timeout) =>
            WaitForEventsAsync(new[] { eventPredicate }, timeout);

        public async Task WaitForEventsAsync(IEnumerable<Func<INotification, bool>> eventPredicates, TimeSpan? timeout)
        {
            var wait = new Wait(eventPredicates);
            if (wait.IsSatisfied)
            {
                return;
            }

            lock (_lock)
            {
                _waits.Add(wait);
            }

            try
            {
                var completed = timeout is TimeSpan limit
                    ? await Task.WhenAny(wait.Completion.Task, Task.Delay(limit)).ConfigureAwait(false)
                    : wait.Completion.Task;
                if (completed != wait.Completion.Task)
                {
                    throw new TimeoutException($"{wait.PendingCount} of the expected notifications did not arrive within {timeout}.");
                }
                await wait.Completion.Task.ConfigureAwait(false);
            }
            finally
            {
                lock (_lock)
                {
                    _waits.Remove(wait);
                }
            }
        }

        public Task Handle(INotification notification, CancellationToken cancellationToken)
        {
            Wait[] waits;
            lock (_lock)
            {
                waits = _waits.ToArray();
            }

            foreach (var wait in waits)
            {
                wait.Offer(notification);
            }
            return Task.CompletedTask;
        }

        private sealed class Wait
        {
            private readonly List<Func<INotification, bool>> _pending;

            public Wait(IEnumerable<Func<INotification, bool>> predicates)
            {
                _pending = predicates.ToList();
            }

            public TaskCompletionSource<bool> Completion { get; } = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            public bool IsSatisfied => PendingCount == 0;

            public int PendingCount
            {
                get
                {
                    lock (_pending)
                    {
                        return _pending.Count;
                    }
                }
            }

            /// <summary>
            /// Drops every predicate that the notification satisfies; a predicate that throws
            /// fails the wait.
            /// </summary>
            public void Offer(INotification notification)
            {
                lock (_pending)
                {
                    try
                    {
                        _pending.RemoveAll(predicate => predicate(notification));
                    }
                    catch (Exception ex)
                    {
                        Completion.TrySetException(ex);
                        return;
                    }
                    if (_pending.Count == 0)
                    {
                        Completion.TrySetResult(true);
                    }
                }
            }
        }
    }
}
