namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// All predefined/default <see cref="IJobFilter"/>s.
    /// </summary>
    static class JobFilter
    {
        /// <summary>
        /// A <see cref="IJobFilter"/> that allows all jobs.
        /// </summary>
        public static IJobFilter AllowAll { get; } = new BooleanJobFilter(true);

        /// <summary>
        /// A <see cref="IJobFilter"/> that allows no jobs.
        /// </summary>
        public static IJobFilter AllowNone { get; } = new BooleanJobFilter(false);

        /// <summary>
        /// A <see cref="IJobFilter"/> that allows only jobs with type <see cref="JobType.ScanProject"/>.
        /// </summary>
        public static IJobFilter ScanOnly { get; } = new JobTypeJobFilter(JobType.ScanProject);

        /// <summary>
        /// Lets every job through except those in the Permissions family.
        /// </summary>
        public static IJobFilter BlockPermissions { get; } = new JobFamilyBlockFilter(JobFamily.Permissions);

        sealed class BooleanJobFilter : IJobFilter
        {
            bool _allow;

            public BooleanJobFilter(bool allow)
            {
                _allow = allow;
            }

            public bool AllowJob(IJob job) => _allow;
        }

        sealed class JobTypeJobFilter : IJobFilter
        {
            JobType _jobType;

            public JobTypeJobFilter(JobType jobType)
            {
                _jobType = jobType;
            }

            public bool AllowJob(IJob job) => job.Type == _jobType;
        }

        sealed class JobFamilyBlockFilter : IJobFilter
        {
            JobFamily _blockedFamily;

            public JobFamilyBlockFilter(JobFamily blockedFamily)
            {
                _blockedFamily = blockedFamily;
            }

            /// <summary>
            /// Filters out by family alone; job type is not considered.
            /// </summary>
            public bool AllowJob(IJob job) => job.Family != _blockedFamily;
        }
    }
}
