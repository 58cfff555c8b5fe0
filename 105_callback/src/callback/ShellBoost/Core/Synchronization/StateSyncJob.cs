using System;
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace callback.ShellBoost.Core.Synchronization
{
    /// <summary>
    /// Stores a Data Transfer Object of a synchronization job.
    /// </summary>
    public sealed class StateSyncJob
    {
        /// <summary>
        /// Initializes an empty instance.
        /// </summary>
        public StateSyncJob()
        {
            // Every new job gets a fresh identifier, so two jobs never share one unless Id is
            // assigned explicitly.
            Id = Guid.NewGuid();
        }


        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        [Key]
        public Guid Id { get; set; }


        /// <summary>
        /// Gets or sets the end point identifier.
        /// </summary>
        [Required]
        public string EventEndPointIdentifier { get; set; }


        /// <summary>
        /// Gets or sets the time of the first event in the job.
        /// </summary>
        public DateTime FirstEventTime { get; set; }

        /// <summary>
        /// Gets or sets the time of the last event in the job.
        /// </summary>
        public DateTime LastEventTime { get; set; }


        /// <summary>
        /// Gets or sets the number of times that this job failed.
        /// </summary>
        public int ErrorCount { get; set; }

        /// <summary>
        /// Gets or sets the last time when this job failed.
        /// </summary>
        public DateTime LastErrorTime { get; set; }


        /// <summary>
        /// Generates a string with advanced contextual information.
        /// </summary>
        public string Trace()
        {
            return Trace(false);
        }

        internal string Trace(bool parens = true)
        {
            var b = new StringBuilder();
            if (parens)
            {
                b.Append('[');
            }

            // The "N" format writes the GUID as 32 digits without hyphens; ToString uses the
            // hyphenated default form.
            b.Append("JobId="); b.Append(Id.ToString("N"));

            if (EventEndPointIdentifier != null)
            {
                b.Append(" TargetEndPoint='"); b.Append(EventEndPointIdentifier); b.Append('\'');
            }
            // Minimum dates mean the time was never set and are left out of the trace.
            if (FirstEventTime != DateTime.MinValue)
            {
                b.Append(" First="); b.Append(FirstEventTime.ToLocalTime());
            }
            if (LastEventTime != DateTime.MinValue)
            {
                b.Append(" Last="); b.Append(LastEventTime.ToLocalTime());
            }

            if (parens)
            {
                b.Append(']');
            }
            return b.ToString();
        }

        /// <summary>
        /// Formats a string with the job identifier.
        /// </summary>
        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
