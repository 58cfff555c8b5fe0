/*
 * Tells the desktop connector service about created and updated items, storing each item in
 * CoreItemCache first. Each notification becomes one call to the service's created or updated
 * event, with a single path and the primary provider's Id. The static constructor also starts one
 * long-running background task per process. That task takes ChangeNotifier objects from a shared
 * blocking collection and runs their SendNotifications one at a time.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Common.Utilities;

namespace Melvitia.Server.Core.Service.ShellIntegration
{
    class ShellNotifier : IShellNotifier
    {
        private readonly IDesktopConnectorServiceInternal _service;
        private readonly ICoreProvider _primaryProvider;

        private static readonly BlockingCollection<ChangeNotifier> _changeNotifiers;

        static ShellNotifier()
        {
            _changeNotifiers = new BlockingCollection<ChangeNotifier>();
                // We need to get the notifications to Explorer as fast as possible:
            // - this avoids explorer get out of sync with our data
            // - Explorer receives several notifications for each itemId, so we coalesce them in order to dispatch faster
            Task.Factory.StartNew(SendNotifications, 
                                  CancellationToken.None, 
                                  TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach,
                                  TaskScheduler.Default);
        }

        public ShellNotifier(IDesktopConnectorServiceInternal service, ICoreProvider primaryProvider)
        {
            _service = service;
            _primaryProvider = primaryProvider;
        }

        public void SendCreateNotification(CoreItem newItem)
        {
            // The item is cached before the event fires, so it is already in CoreItemCache when
            // the service raises the event.
            CoreItemCache.Set(newItem);
            SendNotification(ShellChangeNotifyEvent.Create, (string)newItem.RelativePath, FireItemCreatedEvent);
        }

        public void SendUpdateNotification(CoreItem updatedItem)
        {
            CoreItemCache.Set(updatedItem);
            SendNotification(ShellChangeNotifyEvent.UpdateItem, (string)updatedItem.RelativePath, FireItemUpdatedEvent);
        }

        private void SendNotification(ShellChangeNotifyEvent notifyEvent, string relativePath, System.Action<string, System.Guid> fireItemEvent)
        {
            // The provider Id is read on every send, not at construction, so each notification
            // uses the provider's Id as it stands at that moment.
            var providerId = _primaryProvider.Id;
            fireItemEvent(relativePath, providerId);
        }

        private void FireItemUpdatedEvent(string relativePath, System.Guid providerId)
        {
            FireItemEvent(_service.FireItemsUpdatedEvent, relativePath, providerId);
        }

        private void FireItemCreatedEvent(string relativePath, System.Guid providerId)
        {
            FireItemEvent(_service.FireItemsCreatedEvent, relativePath, providerId);
        }

        private static void FireItemEvent(System.Action<IEnumerable<string>, System.Guid> fireEvent, string relativePath, System.Guid providerId)
        {
            // The service events take a collection of paths, so the single path is wrapped in a
            // one-element array.
            var relativePaths = new[] { relativePath };
            fireEvent(relativePaths, providerId);
        }

        private static void SendNotifications()
        {
            // Take blocks until a notifier is queued, so the thread waits without spinning and
            // runs notifiers strictly in the order it takes them.
            while (true)
            {
                var notifier = _changeNotifiers.Take();
                notifier.SendNotifications();
            }
        }
    }
}
