using System;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Represents a synchronization source consisting of:
    /// <list type="bullet">
    /// <item><description>source end-point synchronizer</description></item>
    /// <item><description>entry to read content from</description></item>
    /// <item><description>priority</description></item>
    /// </list>
    /// </summary>
    public class SyncEntrySource : IComparable, IComparable<SyncEntrySource>
    {
        /// <summary>
        /// Initializes an instance.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="synchronizer"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="entry"/> is <see langword="null"/>.</exception>
        public SyncEntrySource(EndPointSynchronizer synchronizer, StateSyncEntry entry)
        {
            // Both arguments are required since ToString and CompareTo dereference them without
            // checks.
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            Synchronizer = synchronizer;
            Entry = entry;
        }


        /// <summary>
        /// Gets the entry associated with this content source.
        /// </summary>
        public StateSyncEntry Entry { get; }

        /// <summary>
        /// Gets the end-point synchronizer associated with this content source.
        /// </summary>
        public EndPointSynchronizer Synchronizer { get; }


        /// <summary>
        /// Formats a string with end-point identifier and entry id.
        /// </summary>
        public override string ToString()
        {
            return "EndPoint:'" + Synchronizer.Identifier + "' Id:'" + Entry.Id + "'";
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as SyncEntrySource);
        }

        /// <summary>
        /// Compares the priorities of underlying end-point synchronizers.
        /// </summary>
        /// <param name="other">The other end-point synchronizers to compare with.</param>
        /// <returns>An integer that indicates the relative order.</returns>
        public virtual int CompareTo(SyncEntrySource other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));

            // Sources with direct content access always rank ahead of those without, whatever
            // their priority.
            if (Synchronizer.DirectContentAccess != null)
            {
                if (other.Synchronizer.DirectContentAccess == null)
                    return -1; // this goes first because peers cannot be accessed directly
            }
            else if (other.Synchronizer.DirectContentAccess != null)
                return 1; // other goes first because peers cannot be accessed directly

            // Otherwise a lower PriorityAsSource value sorts first in ascending order.
            return Synchronizer.PriorityAsSource.CompareTo(other.Synchronizer.PriorityAsSource);
        }
    }
}
