using System;
using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;

namespace Melvitia.Core.JobCommands
{
    /// <summary>Marks a failed Scan job for retry and starts a sync, as RetryPermissionsErrorJobCommand does for permission jobs.</summary>
    public sealed class RetryScanErrorJobCommand : JobCommand
    {
        private readonly IRetryJobHandler _retryJobHandler;

        public RetryScanErrorJobCommand(IJob parentJob, IRetryJobHandler retryJobHandler)
            : base(JobCommandId.RetryScanError, parentJob, executesSilently: true)
        {
            if (parentJob.Family != JobFamily.Scan)
            {
                throw new InvalidOperationException(
                    $@"Cannot create {nameof(RetryScanErrorJobCommand)} for parent job family {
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
