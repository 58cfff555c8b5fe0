using System;

namespace callback.ShellBoost.Core.Synchronization

{
    /// <summary>
    /// Represents a synchronization state entry that may be out of date.
    /// </summary>
    public sealed class StateEntry
    {
        /// <summary>
        /// Initializes an instance from a synchronization source, an entry and an optional relative path.
        ///</summary>
        public StateEntry(EndPointSynchronizer synchronizer, StateSyncEntry entry, string relativeFilePath)
        {
            // The constructor rejects a null synchronizer or entry, so both properties are never
            // null afterwards; only the relative path may be null.
            if (synchronizer == null) throw new ArgumentNullException(nameof(synchronizer));
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            Synchronizer = synchronizer;
            Entry = entry;
            RelativeFilePath = relativeFilePath;
        }

        /// <summary>
        /// Gets the source synchronizer.
        /// </summary>
        public EndPointSynchronizer Synchronizer { get; }

        /// <summary>
        /// Gets the synchronization entry.
        /// </summary>
        public StateSyncEntry Entry { get; }

        /// <summary>
        /// Gets the relative path within the source synchronizer.
        /// </summary>
        /// <value>May be <see langword="null"/> because some context may not have enough information.</value>
        public string RelativeFilePath { get; }

        /// <summary>
        /// Formats a string with file path and entry context.
        /// </summary>
        public override string ToString()
        {
            // A null RelativeFilePath concatenates as an empty string, so the result then starts
            // with ": ".
            return RelativeFilePath + ": " + Entry?.ToString();
        }
    }
}
