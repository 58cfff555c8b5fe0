using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.JobErrorManager
{
    /// <summary>
    /// Represents event arguments containing a job family and a set of value ids.
    /// </summary>
    public class JobsFamilyEventArgs : System.EventArgs
    {
        /// <summary>
        /// Creates an event arguments instance containing a job family and a set of value ids.
        /// </summary>
        /// <param name="jobFamily">The job family.</param>
        /// <param name="jobIds">The set of job value ids.</param>
        public JobsFamilyEventArgs(JobFamily jobFamily, IEnumerable<JobValueId> jobIds)
        {
            // Ids are stored as given, not copied, so a lazy sequence is evaluated when handlers
            // enumerate it.
            Check.IsNotNull(jobIds, nameof(jobIds));

            JobFamily = jobFamily;
            JobIds = jobIds;
        }

        /// <summary>
        /// The job family.
        /// </summary>
        public JobFamily JobFamily { get; }

        /// <summary>
        /// The job value ids.
        /// </summary>
        public IEnumerable<JobValueId> JobIds { get; }
    }
}
