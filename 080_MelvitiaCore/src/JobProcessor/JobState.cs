using System;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Defines the discrete lifecycle steps that a <see cref="IJob">job</see> may be in.
    /// </summary>
    public abstract class JobState
    {
        /// <summary>
        /// The protected constructor limits derived types to subclasses of JobState.
        /// </summary>
        protected JobState() { }

        /// <summary>
        /// The job has just been created, but not yet been handed off to the job processor.
        /// </summary>
        public class Created : JobState
        {
            public Created() { }
        }

        /// <summary>
        /// The job has been handed off to the <see cref="IJobProcessor"/>, and is awaiting processing.
        /// </summary>
        public class Queued : JobState
        {
            public BlockStatus BlockStatus { get; }
            /// <summary>
            /// Blocked means any status other than NotBlocked.
            /// </summary>
            public bool Blocked => BlockStatus != BlockStatus.NotBlocked;

            /// <summary>
            /// A Queued state created without arguments is not blocked.
            /// </summary>
            public Queued() : this(BlockStatus.NotBlocked)
            {
            }

            public Queued(BlockStatus blockStatus)
            {
                BlockStatus = blockStatus;
            }
        }

        /// <summary>
        /// The job is running.
        /// </summary>
        /// <remarks>
        /// A running job should complete before transitioning to a <see cref="Complete"/> or <see cref="Error"/> state.
        /// </remarks>
        public class Running : JobState
        {
            public Running() { }
        }

        /// <summary>
        /// The job has failed.
        /// </summary>
        public class Error : JobState, IJobStateFailure
        {
            public Error(IJobFailureDetails details)
            {
                // Failure states always carry details, and null is rejected.
                Details = details ?? throw new ArgumentNullException(nameof(details));
            }

            public IJobFailureDetails Details { get; }
        }

        /// <summary>
        /// The job has been archived.
        /// </summary>
        public class Archived : JobState
        {
            public Archived() { }
        }

        /// <summary>
        /// The job has succeeded.
        /// </summary>
        public class Complete : JobState
        {
            public Complete() { }
        }

        /// <summary>
        /// There was a catastrophic and non-recoverable error and the job processor is stopping.
        /// <remarks>
        /// This is a special state which halts the all drive processing.
        /// Currently there is no recovery from this state.
        /// The job processor will need to be restarted, and the offending job removed, then user may perform a new scan.
        /// </remarks>
        /// </summary>
        public class Fatal : JobState, IJobStateFailure
        {
            public Fatal(IJobFailureDetails details)
            {
                Details = details ?? throw new ArgumentNullException(nameof(details));
            }

            public IJobFailureDetails Details { get; }
        }
    }
}
