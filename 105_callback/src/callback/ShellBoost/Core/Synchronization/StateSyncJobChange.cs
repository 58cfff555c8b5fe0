using System;
using System.ComponentModel.DataAnnotations;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Stores a Data Transfer Object of synchronization job changes.
    /// </summary>
    public sealed class StateSyncJobChange
    {
        /// <summary>
        /// Gets or sets the identifier of the job.
        /// </summary>
        [Key]
        public Guid JobId { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the change.
        /// </summary>
        [Key]
        public long ChangeId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public SyncJobChangeStatus Status { get; set; }


        /// <summary>
        /// Formats all fields into a string.
        /// </summary>
        public override string ToString()
        {
            // Both keys together identify a record: one job links to many changes, and a change
            // may appear in several jobs.
            return Status + " " + JobId.ToString("N") + " " + ChangeId;
        }
    }
}
