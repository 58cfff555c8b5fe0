using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Stores a Data Transfer Object of related synchronization changes.
    /// </summary>
    public class StateSyncChangeGroup
    {
        /// <summary>
        /// The list is created once and exposed as IList, so callers add to it in place; the
        /// property itself cannot be replaced.
        /// </summary>
        private readonly List<StateSyncChange> _changes = new List<StateSyncChange>();


        /// <summary>
        /// Gets or sets the first synchronization change metadata.
        /// </summary>
        public virtual StateSyncChange RootChange { get; set; }

        /// <summary>
        /// Gets the list of synchronization change metadata.
        /// </summary>
        public IList<StateSyncChange> Changes => _changes;


        /// <summary>
        /// Formats a string with the type and file path of the root change.
        /// </summary>
        public override string ToString()
        {
            // Returns null when no root change is set.
            return RootChange?.ToString();
        }
    }
}
