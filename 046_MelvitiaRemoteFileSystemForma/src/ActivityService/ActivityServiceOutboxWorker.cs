/*
 * Runs as a hosted service that retries stored Activity Service records. StartAsync begins one
 * flush at once, and a timer begins another every retry interval, 15 minutes by default. A flag
 * changed through Interlocked lets only one flush run at a time, so a tick that arrives during a
 * flush is dropped, not queued. Each flush reads the outbox, drops records whose project the
 * filter marks disabled, and tries delivery, then either deletes the record or counts a failed
 * attempt. StopAsync halts the timer, cancels the token and waits for the running flush.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.RemoteFileSystem.Forma.ActivityService
{
    /// <summary>
    /// Background service that retries undelivered Activity Service logs periodically.
    /// Delegates delivery to IActivityServiceDelivery.
    /// </summary>
    internal sealed class ActivityServiceOutboxWorker : IHostedService, IDisposable
    {
        internal static readonly TimeSpan DefaultRetryInterval = TimeSpan.FromMinutes(15);
        internal const int DefaultMaxAttemptsBeforeWarning = 100;

        private readonly IFeatureFlags _featureFlags;
        private readonly IActivityServiceDelivery _delivery;
        private readonly IActivityServiceOutboxStorage _storage;
        private readonly IActivityServiceProjectFilter _projectFilter;
        private readonly ILogger _logger;
        private readonly TimeSpan _retryInterval;
        private readonly int _maxAttemptsBeforeWarning;
        /// <summary>
        /// 1 while a flush runs and 0 otherwise, so the timer thread and StartAsync cannot both
        /// begin a flush.
        /// </summary>
        private int _flushing;
        /// <summary>
        /// Volatile so that StopAsync sees the flush most recently started on the timer thread.
        /// </summary>
        private volatile Task _currentFlush = Task.CompletedTask;
        private Timer? _timer;
        private readonly CancellationTokenSource _stopCts = new CancellationTokenSource();

        public ActivityServiceOutboxWorker(
            IFeatureFlags featureFlags,
            IActivityServiceDelivery delivery,
            IActivityServiceOutboxStorage storage,
            IActivityServiceProjectFilter projectFilter,
            ILogger logger,
            TimeSpan? retryInterval = null,
            int? maxAttemptsBeforeWarning = null)
        {
            _featureFlags = featureFlags;
            _delivery = delivery;
            _storage = storage;
            _projectFilter = projectFilter;
            _logger = logger.CreateContextLogger(new[] { "ActivityServiceOutboxWorker" });
            _retryInterval = retryInterval ?? DefaultRetryInterval;
            _maxAttemptsBeforeWarning = maxAttemptsBeforeWarning ?? DefaultMaxAttemptsBeforeWarning;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Mark immediately so a concurrent Timer tick is also skipped while the initial flush is queued.
            Interlocked.Exchange(ref _flushing, 1);
            // The continuation clears the flag however the flush ends, including faulted or
            // cancelled. It also completes normally itself, so awaiting it in StopAsync does not
            // rethrow the flush's error.
            _currentFlush = FlushUndeliveredAsync(_stopCts.Token)
                .ContinueWith(_ => Interlocked.Exchange(ref _flushing, 0));
            // The first tick fires one interval after start, not at once. With the default it
            // fires at 15 minutes, then every 15 minutes.
            _timer = new Timer(state =>
            {
                // CompareExchange sets the flag only if it was 0. If a flush is still running,
                // this tick does nothing.
                if (!_stopCts.IsCancellationRequested && Interlocked.CompareExchange(ref _flushing, 1, 0) == 0)
                {
                    _currentFlush = FlushUndeliveredAsync(_stopCts.Token)
                        .ContinueWith(_ => Interlocked.Exchange(ref _flushing, 0));
                }
            }, null, _retryInterval, _retryInterval);
            return Task.CompletedTask;
        }

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            // The timer is stopped before cancelling so that no new flush can start after
            // cancellation.
            _timer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            _stopCts.Cancel();
            await _currentFlush.ConfigureAwait(false);
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _stopCts.Dispose();
        }

        private async Task FlushUndeliveredAsync(CancellationToken ct)
        {
            // The flag is checked on every flush. While it is off, records stay stored and are
            // retried once it is turned on.
            if (!_featureFlags.EnableActivityServiceLogging)
            {
                return;
            }

            System.Collections.Generic.IReadOnlyList<ActivityServiceOutboxRecord> undelivered;
            try
            {
                undelivered = _storage.GetUndelivered();
            }
            catch (Exception ex)
            {
                // A read failure ends only this flush; the next tick reads the store again.
                _logger.Log(LogType.Warning, null, null, ex, "Failed to read undelivered outbox records");
                return;
            }

            if (undelivered.Count == 0)
            {
                return;
            }

            _logger.Log(LogType.Debug, "Retrying {Count} undelivered Activity Service outbox records", undelivered.Count);

            foreach (var record in undelivered)
            {
                // Records not reached before cancellation stay stored for a later run.
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                // Records of a disabled project are deleted without a delivery attempt.
                if (_projectFilter.IsDisabled(record.ProjectId))
                {
                    _storage.MarkDelivered(record.Id);
                    _logger.Log(LogType.Debug,
                        "Purging outbox record for disabled project {ProjectId}, lineage {LineageUrn}",
                        record.ProjectId, record.LineageUrn);
                    continue;
                }

                try
                {
                    var delivered = await _delivery.TryDeliverAsync(record.LineageUrn, record.ProjectId, ct)
                        .ConfigureAwait(false);

                    if (delivered)
                    {
                        _storage.MarkDelivered(record.Id);
                        continue;
                    }

                    _storage.IncrementAttempts(record.Id);
                    // record is the snapshot read before the increment, so Attempts + 1 is the new
                    // count. With the threshold at 100, a record read with 99 attempts warns on
                    // this failure and on every later one, and it stays stored.
                    if (record.Attempts + 1 >= _maxAttemptsBeforeWarning)
                    {
                        _logger.Log(LogType.Warning,
                            "Activity Service outbox record for {LineageUrn} has failed {Attempts} times and will not be auto-deleted",
                            record.LineageUrn, record.Attempts + 1);
                    }
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    // Host/app shutdown - stop retrying this batch cleanly without logging Warning.
                    return;
                }
                catch (Exception ex)
                {
                    // A thrown error skips IncrementAttempts, so that try does not count toward
                    // the warning threshold, and the loop moves to the next record. An
                    // OperationCanceledException not caused by ct also lands here.
                    _logger.Log(LogType.Warning, null, null, ex, "Error retrying outbox record for {LineageUrn}", record.LineageUrn);
                }
            }
        }
    }
}
