using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>
    /// Hands each published notification to the <see cref="NotificationWaiter"/> singleton. The mediator looks its
    /// handlers up by the published type and the container has no variance, so register this open generic as
    /// <c>INotificationHandler&lt;&gt;</c> for the waiter to see every notification.
    /// </summary>
    public sealed class NotificationWaiterHandler<TNotification> : INotificationHandler<TNotification>
        where TNotification : INotification
    {
        private readonly NotificationWaiter _waiter;

        public NotificationWaiterHandler(NotificationWaiter waiter)
        {
            _waiter = waiter;
        }

        public Task Handle(TNotification notification, CancellationToken cancellationToken) => _waiter.Handle(notification, cancellationToken);
    }
}
