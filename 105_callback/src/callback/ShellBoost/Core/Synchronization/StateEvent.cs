using System;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Represents a synchronization event, in the context of a target end-point.
    /// </summary>
    public class StateEvent : IComparable, IComparable<StateEvent>
    {
        /// <summary>
        /// Initializes an entry created by an event.
        /// </summary>
        public StateEvent(StateSyncEntry entry, StateSyncEntry oldEntry = null,
            SyncFileSystemEvent @event = null)
        {
            // Entry is required because ToString calls Entry.Trace without a null check.
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            Entry = entry;
            OldEntry = oldEntry;
            Event = @event;
            // EventTime records when this object is built, in local time, not when the source
            // event happened; CompareTo prefers the source event time when one is present.
            EventTime = DateTime.Now;
        }


        /// <summary>
        /// Gets the entry on target.
        /// </summary>
        public StateSyncEntry Entry { get; }

        /// <summary>
        /// Gets optionally an old entry.
        /// </summary>
        /// <value>Only required on Moved events.</value>
        public StateSyncEntry OldEntry { get; }

        /// <summary>
        /// Gets or sets the source event that created this.
        /// </summary>
        /// <value>May be <see langword="null"/> in queries.</value>
        public virtual SyncFileSystemEvent Event { get; set; }

        /// <summary>
        /// Gets or sets the event time when it hits target.
        /// </summary>
        public virtual DateTime EventTime { get; set; }

        /// <summary>
        /// Traces the target entry and the source event.
        /// </summary>
        public override string ToString()
        {
            // Event may be null, so only the event part is guarded; Entry is never null after
            // construction.
            return "@" + EventTime.ToString() + " Entry:" + Entry.Trace() + " Event:" + Event?.ToString();
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as StateEvent);
        }

        /// <summary>
        /// Gets an ascending sorting order, by <see cref="EventTime"/>
        /// and the source event type.
        /// </summary>
        /// <param name="other">The other event to sort with.</param>
        /// <returns>An integer that indicates the relative order.</returns>
        public virtual int CompareTo(StateEvent other)
        {
            // Comparing with null, or through IComparable with an object that is not a StateEvent,
            // throws instead of sorting nulls first.
            if (other == null) throw new ArgumentNullException(nameof(other));

            // When either side has no source event, its own EventTime stands in, so queried events
            // and sourced events can still be ordered together. At equal times, queried events sort
            // ahead of sourced events.
            if (Event == null)
            {
                if (other.Event == null)
                    return EventTime.CompareTo(other.EventTime);
                else
                {
                    int c = EventTime.CompareTo(other.Event.EventTime);
                    return c != 0 ? c : -1;
                }
            }
            else
            {
                if (other.Event == null)
                {
                    int c = Event.EventTime.CompareTo(other.EventTime);
                    return c != 0 ? c : 1;
                }
                else
                {
                    // Two sourced events are ordered by time first, and by the numeric value of
                    // their type only when their times are equal.
                    int c = Event.EventTime.CompareTo(other.Event.EventTime);
                    if (c != 0)
                        return c;
                    return ((int)Event.Type).CompareTo((int)other.Event.Type);
                }
            }
        }
    }
}
