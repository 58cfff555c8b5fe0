using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Melvitia.Automation.Notifications;
using Xunit;

namespace Melvitia.Automation.Notifications.Tests
{
    public class NotificationWaiterTests
    {
        private sealed class Named : INotification
        {
            public Named(string name) => Name = name;

            public string Name { get; }
        }

        private static Func<INotification, bool> Is(string name) => n => n is Named named && named.Name == name;

        [Fact]
        public async Task A_wait_for_several_events_completes_once_each_has_been_published()
        {
            var waiter = new NotificationWaiter();
            var wait = waiter.WaitForEventsAsync(new[] { Is("added"), Is("synced") }, TimeSpan.FromSeconds(10));

            await waiter.Handle(new Named("synced"), CancellationToken.None);
            Assert.False(wait.IsCompleted);
            await waiter.Handle(new Named("added"), CancellationToken.None);

            await wait;
        }

        [Fact]
        public async Task A_wait_fails_with_a_timeout_when_the_event_does_not_come()
        {
            var waiter = new NotificationWaiter();

            var wait = waiter.WaitForEventAsync(Is("never"), TimeSpan.FromMilliseconds(50));
            await waiter.Handle(new Named("other"), CancellationToken.None);

            await Assert.ThrowsAsync<TimeoutException>(() => wait);
        }
    }
}
