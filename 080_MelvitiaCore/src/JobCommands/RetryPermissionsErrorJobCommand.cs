using System;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Represents Retry Permissions Error Command.
    /// </summary>
    public sealed class RetryPermissionsErrorJobCommand : JobCommand
    {
        private readonly IRetryJobHandler _retryJobHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="RetryPermissionsErrorJobCommand"/> class.
        /// </summary>
        /// <param name="parentJob">The parent job.</param>
        /// <param name="retryJobHandler">The retry job handler.</param>
        /// <exception cref="InvalidOperationException">Throws when parentJob.Family is not `JobFamily.Permissions`.</exception>
        public RetryPermissionsErrorJobCommand(IJob parentJob, IRetryJobHandler retryJobHandler)
            : base(JobCommandId.RetryPermissionsError, parentJob, executesSilently: true)
        {
            // This command may only be created for permission jobs; any other family throws right
            // away.
            if (parentJob.Family != JobFamily.Permissions)
            {
                throw new InvalidOperationException(
                    $@"Cannot create {nameof(RetryPermissionsErrorJobCommand)} for parent job family {
                            parentJob.Family}");
            }

            _retryJobHandler = retryJobHandler;
            Title = Resources.RetryErrorJobCommandTitle;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title { get; }

        /// <inheritdoc/>
        public override Task<object> ExecuteAsync(object uiResultParameter)
        {
            // The job is flagged for retry and sync starts again; there is no result, so null is
            // returned.
            _retryJobHandler.MarkJobForRetryAndSync(ParentJob.ValueId);
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns>
        /// A value indicating whether the command is visible.
        /// </returns>
        public override bool IsVisible() => ParentJob.State is JobState.Error error && error.Details != null &&
                                                error.Details.RetryOption != RetryOption.Ignore;
    }
}
