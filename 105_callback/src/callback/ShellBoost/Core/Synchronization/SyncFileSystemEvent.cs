using System;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Represents a synchronization event.
    /// </summary>
    public class SyncFileSystemEvent : IComparable, IComparable<SyncFileSystemEvent>
    {
        /// <summary>
        /// Initializes an event for any supported type.
        /// </summary>
        public SyncFileSystemEvent(SyncFileSystemEventType type, DateTime time, StateSyncEntry entry,
            StateSyncEntry oldEntry = null)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            // A Moved event needs both the new and the old entry; every other type ignores
            // oldEntry.
            if (type == SyncFileSystemEventType.Moved && oldEntry == null)
                throw new ArgumentNullException(nameof(oldEntry), "oldEntry must be provided for a Moved event.");
            // A move whose entries share Id, ParentId and Name is rejected, as it would describe
            // no change.
            if (type == SyncFileSystemEventType.Moved && EndPointSynchronizer.IsInvalidMove(entry, oldEntry))
                throw new ArgumentException(
                    "newEntry and oldEntry must have a different Id, ParentId, or Name for a Moved event.",
                    nameof(oldEntry));

            Type = type;
            Entry = entry;
            OldEntry = oldEntry;
            EventTime = time;
        }


        /// <summary>
        /// Gets the source event type.
        /// </summary>
        public SyncFileSystemEventType Type { get; }

        /// <summary>
        /// Gets the related object (access where appropriate) at the source.
        /// </summary>
        public StateSyncEntry Entry { get; }

        /// <summary>
        /// Gets the old object for a previous object marked as moved (access where appropriate).
        /// </summary>
        public StateSyncEntry OldEntry { get; }

        /// <summary>
        /// Gets the event time as reported from the source.
        /// </summary>
        public DateTime EventTime { get; }


        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as SyncFileSystemEvent);
        }

        /// <summary>
        /// Compares the <see cref="EventTime"/> properties of the objects.
        /// </summary>
        /// <param name="other">The other file system event to compare with.</param>
        /// <returns>An integer that indicates the relative order.</returns>
        public virtual int CompareTo(SyncFileSystemEvent other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));

            // Ordering is by time only, so events of different types at the same instant compare
            // as equal.
            return EventTime.CompareTo(other.EventTime);
        }

        /// <summary>
        /// Generates a string with contextual information.
        /// </summary>
        public override string ToString()
        {
            // OldEntry is only read for Moved events, where the constructor guarantees it is set.
            if (Type == SyncFileSystemEventType.Moved) return Type + " " + OldEntry.Trace() + " => " + Entry.Trace();
            else return Type + " " + Entry.Trace();
        }
    }
}
