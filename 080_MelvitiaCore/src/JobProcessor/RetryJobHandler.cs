/*
 * Marks a job for retry through the job processor and then starts a manual sync. When marking
 * fails with a retryable storage error, it logs a warning and skips the sync.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Storage;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class RetryJobHandler : IRetryJobHandler
    {
        private readonly IJobProcessor _jobProcessor;
        private readonly ILogger _logger;

        public RetryJobHandler(IJobProcessor jobProcessor,
            ILogger logger)
        {
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            Check.IsNotNull(logger, nameof(logger));

            _jobProcessor = jobProcessor;
            // The logger carries the class name as its context.
            _logger = logger.CreateContextLogger(new[] { nameof(RetryJobHandler) }, null);
        }

        public void MarkJobForRetryAndSync(JobValueId jobValueId)
        {
            try
            {
                _jobProcessor.MarkJobForRetry(jobValueId);
            }
            catch (StorageException ex) when (ex.IsRetryable)
            {
                // Only retryable storage errors are caught here; any other exception from
                // MarkJobForRetry propagates, and ManualSync is not called in that case either.
                _logger.Log(LogType.Warning,
                    null,
                    null,
                    ex,
                    "Transient storage error marking job {JobValueId} for retry; skipping sync.",
                    jobValueId);
                return;
            }
            _jobProcessor.ManualSync();
        }
    }
}
