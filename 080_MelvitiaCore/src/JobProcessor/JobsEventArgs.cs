using System;
using System.Collections.Generic;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Event args that store a collection of <see cref="JobValueId"/>.
    /// </summary>
    public class JobsEventArgs : EventArgs
    {
        public JobsEventArgs(IEnumerable<JobValueId> jobIds)
        {
            // Null is rejected, while an empty sequence is allowed; the sequence is stored as
            // given and not copied.
            Check.IsNotNull(jobIds, nameof(jobIds));

            JobIds = jobIds;
        }

        /// <summary>
        /// Gets the collection of <see cref="JobValueId"/>.
        /// </summary>
        public IEnumerable<JobValueId> JobIds { get; }
    }
}
