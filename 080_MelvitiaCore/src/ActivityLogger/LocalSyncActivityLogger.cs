/*
 * Listens to the job processor's JobEnded event and, for jobs the mapping recognizes, writes a
 * LocalToRemote activity event describing the item path, item type, outcome, subscription, stable
 * id and any failure. The handler is attached in the constructor and removed only by Dispose, so
 * logging continues until Dispose is called.
 */
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Contracts;
using Melvitia.Core.JobProcessor;
using System;

namespace Melvitia.Core.ActivityLogger;

internal sealed class LocalSyncActivityLogger : IDisposable
{
    private readonly IJobProcessor _jobProcessor;
    private readonly IActivityEventWriter _writer;

    public LocalSyncActivityLogger(IJobProcessor jobProcessor, IActivityEventWriter writer)
    {
        _jobProcessor = jobProcessor;
        _writer = writer;
        _jobProcessor.JobEnded += OnJobEnded;
    }

    private void OnJobEnded(object sender, JobEndedEventArgs e)
    {
        // Jobs with no mapped operation produce no event at all.
        if (!LocalSyncActivityMapping.TryMapOperation(e.Job, out var operation, out var itemType))
        {
            return;
        }

        string outcome;
        string errorMessage = null;
        string internalErrorCode = null;
        // Cancellation is tested before HasError, so a job ended by OperationCanceledException is
        // reported as canceled, not failed, and carries no error message.
        if (e.Error is OperationCanceledException)
        {
            outcome = "canceled";
        }
        else if (e.HasError)
        {
            outcome = "failed";
            errorMessage = LocalSyncActivityMapping.Truncate(e.Error?.Message);
            // Stays null unless the error is an ExpectedHttpException; it fills the payload's
            // HttpStatusCode field.
            internalErrorCode = (e.Error as ExpectedHttpException)?.InternalErrorCode;
        }
        else
        {
            outcome = "succeeded";
        }

        var payload = new LocalSyncActivityPayload(
            FilePath: e.Job.Path?.Value ?? string.Empty,
            ItemType: LocalSyncActivityMapping.ToItemTypeString(itemType),
            Status: outcome,
            SubscriptionName: LocalSyncActivityMapping.TryGetSubscriptionName(e.Job),
            StableId: LocalSyncActivityMapping.TryGetStableId(e.Job),
            FailureReason: errorMessage,
            HttpStatusCode: internalErrorCode);

        _writer.WriteEvent(ActivityCategory.LocalToRemote, operation, payload);
    }

    public void Dispose()
    {
        _jobProcessor.JobEnded -= OnJobEnded;
    }
}
