/*
 * Keeps a store of job failures and runs a background loop that periodically hands failed jobs
 * back for retry. Callers add, query, mark and remove failures through thin wrappers over the
 * injected storage, and AddOrUpdateError also raises JobFailed. A one-shot timer sets an async
 * auto-reset signal. The loop started in the constructor waits on that signal, marks each family's
 * retryable errors for retry, raises JobsReadyForRetry, and re-arms the timer. ShutdownAsync
 * cancels and awaits that loop, while Dispose releases the token source and the storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.JobErrorManager.Persistence;
using Melvitia.Core.JobProcessor;
using Nito.AsyncEx;
using Nito.Disposables;

namespace Melvitia.Core.JobErrorManager
{
    public sealed class JobErrorManager : IJobErrorManager
    {
        public JobErrorManager(IJobErrorManagerStorage jobErrorManagerStorage)
        {
            _jobErrorManagerStorage = jobErrorManagerStorage;
            _pollTimeSpan = TimeSpan.FromSeconds(AutoRetryPollTimeSeconds);
            // The timer's state is _signal, which its field initializer has already set before
            // this body runs; a period of InfiniteTimeSpan makes the timer fire once, and the loop
            // re-arms it after each pass.
            _processAutoRetryTimer = new Timer(AutoRetryTimerElapsed, _signal, _pollTimeSpan,
                Timeout.InfiniteTimeSpan);
            _cancellationToken = new CancellationTokenSource();
            // The loop starts here and runs for the object's lifetime; only the Cancel in
            // ShutdownAsync stops it.
            _jobAutoRetryTask = StartProcessingAutoRetryJobs(_cancellationToken.Token);
            _jobAutoRetryTask.AwaitTaskToPropagateExceptions();
        }

        /// <inheritdoc/>
        public event EventHandler? JobFailed;

        /// <inheritdoc/>
        public event EventHandler<JobsFamilyEventArgs>? JobsReadyForRetry;

        /// <inheritdoc/>
        public int ErrorCount => _jobErrorManagerStorage.Count();

        /// <inheritdoc/>
        public int ErrorWithSeverityErrorCount =>
            _jobErrorManagerStorage.Count(SeverityLevel.Error);

        /// <inheritdoc/>
        public bool AddOrUpdateError(IJobFailureDetails details)
        {
            // JobFailed is raised on every call, conflicts included, before anything is stored.
            JobFailed?.Invoke(this, EventArgs.Empty);
            if (details.IsConflict)
            {
                // Conflicts are reported as handled but are never written to storage.
                return true;
            }

            return _jobErrorManagerStorage.AddOrUpdate(details);
        }

        /// <inheritdoc/>
        public void PurgeOrphanedAndMarkedForRetryErrors(IList<JobValueId> valueIds, JobFamily jobFamily)
        {
            // nothing to purge, remove all errors of that particular family
            if (!valueIds.Any())
            {
                _jobErrorManagerStorage.Remove(jobFamily);
                return;
            }

            // Example: valueIds {A, B} and stored errors A (marked for retry), B and C; C is
            // removed as orphaned, then A as marked for retry, leaving only B.
            var failures = _jobErrorManagerStorage.GetAllErrors(jobFamily);

            var toRemove = failures.Select(e => e.JobValueId).Where(v => !valueIds.Contains(v));
            _jobErrorManagerStorage.Remove(toRemove);

            var markedForRetryJobs = failures.Where(e => e.MarkedForRetry)
                .Select(e => e.JobValueId).Where(valueIds.Contains);
            _jobErrorManagerStorage.Remove(markedForRetryJobs);
        }

        /// <inheritdoc/>
        public IReadOnlyList<JobFailureDetails> GetAllJobErrors(JobFamily jobFamily)
        {
            // The array copy fixes the list's contents at the time of the call.
            return _jobErrorManagerStorage.GetAllErrors(jobFamily).ToArray().AsReadOnly();
        }

        /// <inheritdoc/>
        public JobFailureDetails? GetJobErrorOrDefault(JobValueId jobValueId)
        {
            return _jobErrorManagerStorage.GetErrorOrDefault(jobValueId);
        }

        /// <inheritdoc/>
        public bool JobErrorExists(JobValueId valueId)
        {
            return _jobErrorManagerStorage.Exists(valueId);
        }

        /// <inheritdoc/>
        public bool JobErrorExists(JobValueId valueId, JobErrorFilter filter)
        {
            return _jobErrorManagerStorage.Exists(valueId, filter);
        }

        /// <inheritdoc/>
        public bool RemoveJobError(JobValueId valueId)
        {
            return _jobErrorManagerStorage.Remove(valueId);
        }

        /// <inheritdoc/>
        public bool MarkJobErrorForRetry(JobValueId valueId)
        {
            return _jobErrorManagerStorage.MarkForRetry(valueId);
        }

        #region Private

        /// <summary>
        /// Runs when the timer fires and only sets the signal, so the retry work itself happens in
        /// the awaiting loop rather than in the timer callback.
        /// </summary>
        private static void AutoRetryTimerElapsed(object? state)
        {
            if (state is AsyncAutoResetEvent signal)
            {
                signal.Set();
            }
        }

        private async Task StartProcessingAutoRetryJobs(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    // Cancelling the token ends this wait with an OperationCanceledException,
                    // which the catch below handles.
                    await _signal.WaitAsync(token).ConfigureAwait(false);
                    ProcessAutoRetryJobs();
                    // Re-arming only after the pass finishes means passes never overlap, and the
                    // 65 seconds count from the end of the previous pass.
                    _processAutoRetryTimer.Change(_pollTimeSpan, Timeout.InfiniteTimeSpan);
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation from this loop's own token is a normal shutdown and is swallowed;
                // any other cancellation is rethrown so the task faults.
                if (!token.IsCancellationRequested)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Families checked on each auto-retry pass, in this order.
        /// </summary>
        private static readonly IEnumerable<JobFamily> FamiliesToRetry = new List<JobFamily> 
        {
            JobFamily.Scan,
            JobFamily.Sync,
            JobFamily.Subscription,
            JobFamily.Permissions
        };

        private void ProcessAutoRetryJobs()
        {
            foreach (var family in FamiliesToRetry)
            {
                ProcessAutoRetryJobsForFamily(family);
            }
        }

        private void ProcessAutoRetryJobsForFamily(JobFamily jobFamily)
        {
            var jobValueIds = _jobErrorManagerStorage.GetAllValueIdsToRetry(jobFamily);
            // A family with no retryable errors raises no event.
            if (jobValueIds.Count == 0)
            {
                return;
            }

            foreach (var valueId in jobValueIds)
            {
                // Each id is marked before the event is raised, so handlers receive errors that
                // are already marked for retry.
                _jobErrorManagerStorage.MarkForRetry(valueId);
            }

            JobsReadyForRetry?.Invoke(this, new JobsFamilyEventArgs(jobFamily, jobValueIds));
        }

        // used for cancelling and awaiting the background job retry tasks
        public async Task ShutdownAsync()
        {
            // Cancel ends the pending wait, and awaiting the task returns once the loop has exited
            // with the expected cancellation swallowed.
            _cancellationToken.Cancel();
            await _jobAutoRetryTask.ConfigureAwait(false);
        }
        #endregion

        #region Disposer

        public void Dispose()
        {
            // Repeated calls do nothing.
            if (_disposed)
                return;

            _disposed = true;
            _cancellationToken.Dispose();
            _jobErrorManagerStorage.Dispose();
        }

        private bool _disposed;
        #endregion

        /// <summary>
        /// Delay in seconds between the end of one auto-retry pass and the start of the next.
        /// </summary>
        private const int AutoRetryPollTimeSeconds = 65;

        private readonly IJobErrorManagerStorage _jobErrorManagerStorage;

        private readonly Timer _processAutoRetryTimer;
        private readonly TimeSpan _pollTimeSpan;
        private readonly CancellationTokenSource _cancellationToken;
        private readonly Task _jobAutoRetryTask;
        private readonly AsyncAutoResetEvent _signal = new AsyncAutoResetEvent();
    }
}
