using System;
using System.Collections.Generic;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Provides data for a synchronization event such as <see cref="MultiPointSynchronizer.Change"/> observer.
    /// </summary>
    public class SyncFileSystemEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes instance from a synchronization event.
        /// </summary>
        public SyncFileSystemEventArgs(SyncFileSystemEventType type, DateTime time, StateSyncEntry entry,
            StateSyncEntry oldEntry = null)
            : this(new SyncFileSystemEvent(type, time, entry, oldEntry))
        {
        }

        /// <summary>
        /// Initializes instance from a synchronization event.
        /// </summary>
        public SyncFileSystemEventArgs(SyncFileSystemEvent @event)
            : this(new[] { @event })
        {
            // This check runs after the chained constructor, which already accepted a one-item
            // array holding a null event.
            if (@event == null) throw new ArgumentNullException(nameof(@event));
        }

        /// <summary>
        /// Initializes instance with multiple events.
        /// </summary>
        public SyncFileSystemEventArgs(IReadOnlyList<SyncFileSystemEvent> events)
        {
            if (events == null) throw new ArgumentNullException(nameof(events));
            // An empty list is rejected, so Events always holds at least one item.
            if (events.Count == 0) throw new ArgumentException(null, nameof(events));

            Events = events;
        }


        /// <summary>
        /// Gets the synchronization events.
        /// </summary>
        public IReadOnlyList<SyncFileSystemEvent> Events { get; }
    }
}
