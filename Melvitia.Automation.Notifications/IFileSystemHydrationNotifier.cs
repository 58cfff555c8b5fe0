using System;

namespace Melvitia.Automation.Notifications
{
    public interface IFileSystemHydrationNotifier
    {
        event EventHandler<HydrationEventArgs> PlaceholderHydrationBegin;

        event EventHandler<HydrationEventArgs> PlaceholderHydrationFinished;
    }
}
