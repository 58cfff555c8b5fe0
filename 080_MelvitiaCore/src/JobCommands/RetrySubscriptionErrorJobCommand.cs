using System.Threading;
using System.Threading.Tasks;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.JobCommands
{
    /// <summary>Runs a failed subscription job again.</summary>
    internal sealed class RetrySubscriptionErrorJobCommand : JobCommand
    {
        private readonly ISubscriptionManager _subscriptionManager;

        public RetrySubscriptionErrorJobCommand(IJob parentJob, ISubscriptionManager subscriptionManager)
            : base(JobCommandId.RetrySubscriptionError, parentJob, executesSilently: true)
        {
            _subscriptionManager = subscriptionManager;
            Title = Resources.RetryErrorJobCommandTitle;
        }

        public override string Title { get; }

        public override async Task<object> ExecuteAsync(object uiResultParameter)
        {
            await _subscriptionManager.RetrySubscriptionJobAsync(ParentJob.ValueId, CancellationToken.None).ConfigureAwait(false);
            return null;
        }

        public override bool IsVisible() => ParentJob.State is JobState.Error &&
                                                ParentJob.Family == JobFamily.Subscription;
    }
}
