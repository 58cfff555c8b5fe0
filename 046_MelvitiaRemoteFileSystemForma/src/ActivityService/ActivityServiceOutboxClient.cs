/*
 * Records download events through an outbox. Each event is first written to storage as a record
 * and is then handed to the delivery client for an immediate send. The record is marked delivered
 * only when the send returns true, so a false result or an exception leaves it stored. The event
 * is dropped without being stored when the feature flag is off or the shared project filter
 * reports the project as disabled.
 */
namespace Melvitia.RemoteFileSystem.Forma.ActivityService;

using System;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.Logging;

using Melvitia.Common.Contracts.Interfaces;

internal sealed class ActivityServiceOutboxClient : IActivityServiceClient
{
    private readonly IFeatureFlags _featureFlags;
    private readonly IActivityServiceDelivery _delivery;
    private readonly IActivityServiceOutboxStorage _storage;
    private readonly IActivityServiceProjectFilter _projectFilter;
    private readonly ILogger _logger;

    public ActivityServiceOutboxClient(
        IFeatureFlags featureFlags,
        IActivityServiceDelivery delivery,
        IActivityServiceOutboxStorage storage,
        IActivityServiceProjectFilter projectFilter,
        ILogger logger)
    {
        _featureFlags = featureFlags;
        _delivery = delivery;
        _storage = storage;
        _projectFilter = projectFilter;
        _logger = logger.CreateContextLogger(new[] { "ActivityServiceOutbox" }, null);
    }

    public async Task RecordDownloadAsync(string lineageUrn, string projectId)
    {
        if (!_featureFlags.EnableActivityServiceLogging)
        {
            return;
        }

        // This filter is the same one the delivery client marks on a disabling 403, so once a
        // project is refused its later events stop here.
        if (_projectFilter.IsDisabled(projectId))
        {
            _logger.Log(LogType.Debug,
                "Skipping download event for {LineageUrn} — project {ProjectId} is disabled",
                lineageUrn, projectId);
            return;
        }

        ActivityServiceOutboxRecord record;
        try
        {
            // Staging must succeed before any send is attempted. The record's Id is what
            // MarkDelivered needs later.
            record = ActivityServiceOutboxRecord.Create(lineageUrn, projectId);
            _storage.Insert(record);
        }
        catch (Exception ex)
        {
            _logger.Log(
                LogType.Error,
                null,
                null,
                ex,
                "Failed to stage download event for {LineageUrn} in outbox — event will not be retried",
                lineageUrn);
            // If staging fails, the event is neither stored nor sent.
            return;
        }

        try
        {
            // With CancellationToken.None the delivery's cancellation rethrow never applies, so
            // problems arrive as false or as an exception.
            var delivered = await _delivery.TryDeliverAsync(lineageUrn, projectId, CancellationToken.None)
                .ConfigureAwait(false);
            if (delivered)
            {
                // An exception thrown by MarkDelivered also lands in the catch below, after the
                // event has already been sent.
                _storage.MarkDelivered(record.Id);
            }
        }
        catch (Exception ex)
        {
            _logger.Log(
                LogType.Warning,
                null,
                null,
                ex,
                "Delivery failed for {LineageUrn}; record remains in outbox for retry",
                lineageUrn);
        }
    }
}
