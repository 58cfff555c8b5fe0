using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>Lets automation wait until the engine has published the notifications it expects.</summary>
    public interface INotificationWaiter
    {
        /// <summary>
        /// Completes when a notification published after the call satisfies the predicate; fails
        /// with <see cref="TimeoutException"/> when the timeout passes first (none: wait forever).
        /// </summary>
        Task WaitForEventAsync(Func<INotification, bool> eventPredicate, TimeSpan? timeout = null);

        /// <summary>Completes when every predicate has been satisfied by some notification.</summary>
        Task WaitForEventsAsync(IEnumerable<Func<INotification, bool>> eventPredicates, TimeSpan? timeout);
    }
}
