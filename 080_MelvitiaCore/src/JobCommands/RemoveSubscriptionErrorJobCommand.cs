using System.Threading;
using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobCommands
{
    /// <summary>
    /// Represents the Remove SubscriptionError Command
    /// </summary>
    /// <seealso cref="Melvitia.Core.JobCommands.JobCommand" />
    internal sealed class RemoveSubscriptionErrorJobCommand : JobCommand
    {
        /// <summary>
        /// The command only hands the job's value id to the subscription manager.
        /// </summary>
        private readonly ISubscriptionManager _subscriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveSubscriptionErrorJobCommand"/> class.
        /// </summary>
        /// <param name="parentJob">The parent job.</param>
        /// <param name="subscriptionManager">The subscription manager.</param>
        public RemoveSubscriptionErrorJobCommand(IJob parentJob, ISubscriptionManager subscriptionManager)
            : base(JobCommandId.RemoveSubscriptionError, parentJob, executesSilently: true)
        {
            _subscriptionManager = subscriptionManager;
            Title = Resources.RemoveSubscriptionErrorJobCommandTitle;
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public override string Title { get; }

        /// <summary>
        /// Executes the specified uiResultParameter.
        /// </summary>
        /// <param name="uiResultParameter">The uiResultParameter.</param>
        /// <returns>
        /// The task containing the updated uiResultParameter object after execution.
        /// The value is null if the execution had input other dependency parameter.
        /// </returns>
        public override async Task<object> ExecuteAsync(object uiResultParameter)
        {
            // CancellationToken.None means the removal can't be cancelled once it starts; the
            // manager's result is passed back as the command result.
            return await _subscriptionManager
                .RemoveFailedSubscriptionAsync(ParentJob.ValueId, CancellationToken.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns>
        /// A value indicating whether the command is visible.
        /// </returns>
        public override bool IsVisible() => ParentJob.State is JobState.Error &&
                                                ParentJob.Family == JobFamily.Subscription;
    }
}
