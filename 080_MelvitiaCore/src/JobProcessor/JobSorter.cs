/*
 * Orders jobs by a priority taken from their family: Scan first, then Sync, then Subscription and
 * Permissions together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.JobProcessor
{
    public class JobSorter : IJobSorter
    {
        protected enum JobExecutionPriority
        {
            Highest = 2,
            High = 1,
            Normal = 0,
        }

        protected static JobExecutionPriority GetPriorityForJobFamily(JobFamily family)
        {
            switch (family)
            {
                case JobFamily.Scan:
                    return JobExecutionPriority.Highest;
                case JobFamily.Sync:
                    return JobExecutionPriority.High;
                case JobFamily.Subscription:
                case JobFamily.Permissions:
                    return JobExecutionPriority.Normal;
                default:
                    // Any family without an explicit case throws rather than receiving a default
                    // priority.
                    throw new ArgumentOutOfRangeException(
                        $"Unexpected {nameof(JobFamily)} {family} passed to {nameof(GetPriorityForJobFamily)}"
                    );
            }
        }

        public IEnumerable<IJob> OrderJobs(IEnumerable<IJob> jobs)
        {
            // OrderByDescending is stable and deferred. Jobs of equal priority keep their input
            // order, and an unknown family throws only when the result is enumerated, not when
            // this method returns.
            return jobs.OrderByDescending(j => GetPriorityForJobFamily(j.Family));
        }
    }
}
