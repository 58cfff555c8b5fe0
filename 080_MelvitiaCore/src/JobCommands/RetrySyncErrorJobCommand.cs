using System;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>Marks a failed Sync job for retry and starts a sync, as RetryPermissionsErrorJobCommand does for permission jobs.</summary>
    public sealed class RetrySyncErrorJobCommand : JobCommand
    {
        private readonly IRetryJobHandler _retryJobHandler;

        public RetrySyncErrorJobCommand(IJob parentJob, IRetryJobHandler retryJobHandler)
            : base(JobCommandId.RetrySyncError, parentJob, executesSilently: true)
        {
            if (parentJob.Family != JobFamily.Sync)
            {
                throw new InvalidOperationException(
                    $@"Cannot create {nameof(RetrySyncErrorJobCommand)} for parent job family {
                            parentJob.Family}");
            }

            _retryJobHandler = retryJobHandler;
            Title = Resources.RetryErrorJobCommandTitle;
        }

        public override string Title { get; }

        public override Task<object> ExecuteAsync(object uiResultParameter)
        {
            _retryJobHandler.MarkJobForRetryAndSync(ParentJob.ValueId);
            return Task.FromResult<object>(null);
        }

        public override bool IsVisible() => ParentJob.State is JobState.Error error && error.Details != null &&
                                                error.Details.RetryOption != RetryOption.Ignore;
    }
}
