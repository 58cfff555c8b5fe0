/*
 * Decides whether the delete-file jobs of each job cycle need user confirmation, and handles the
 * user's answer. Each cycle the job processor controller passes the current job list to
 * UpdateParticipantStateAndGetFilter. That method snapshots the list, refreshes any open incident
 * and asks the filter provider for a filter matching whether confirmation is still needed.
 * GetAttentionIncidents creates or drops a single DeleteConfirmationAttentionIncident from that
 * snapshot, and ProcessAttentionResponse either approves the deletions or undoes them in the
 * background. Paths of answered jobs are kept in a set so the same deletions are not prompted for
 * again; shared state changes under one lock while events are raised outside it.
 */
using Autodesk.Common.Logging;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.AttentionIncidentManager;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.Core.Properties;
using Autodesk.Common;
using Autodesk.Common.Collections;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Plays three roles: a controller participant that supplies a job filter each cycle, an
    /// attention source that publishes at most one confirmation incident, and a disposable that
    /// unhooks its sync and login event handlers.
    /// </summary>
    internal sealed class DeleteConfirmationManager : IJobProcessorControllerParticipant, IAttentionSource, IDisposable
    {
        // Types

        /// <summary>
        /// Represents a set of pending event notifications that may be raised.
        /// </summary>
        /// <remarks>
        /// This struct is used to indicate which notifications should be triggered based on state changes. Use it to
        /// communicate whether attention or process rule updates need to be sent. Notifications are only raised if the
        /// corresponding property is set to <see langword="true"/>.
        /// </remarks>
        /// <param name="NotifyAttentionSourceUpdated"><it>true</it> if attention source updated should be sent.</param>
        /// <param name="NotifyProcessRulesChanged"><it>true</it> if process rules changed should be sent.</param>
        private readonly record struct PendingNotifications(
            bool NotifyAttentionSourceUpdated,
            bool NotifyProcessRulesChanged)
        {
            /// <summary>
            /// Result for every path where nothing observable changed; RaiseNotifications raises no
            /// event for it.
            /// </summary>
            public static readonly PendingNotifications None = new(false, false);
        }

        /// <summary>
        /// Dialog incident listing the unanswered delete-file jobs of one confirmation round; the
        /// manager replaces its job list each cycle instead of building a new incident, so
        /// CreateTime and Answered persist across cycles.
        /// </summary>
        internal class DeleteConfirmationAttentionIncident : IDialogAttentionIncident
        {
            // Construction
            internal DeleteConfirmationAttentionIncident(IEnumerable<IJob> deleteFileJobs)
            {
                // Both null and an empty sequence are rejected, which guarantees the
                // FirstOrDefault lookup for DriveType below finds a job.
                Check.IsNotNull(deleteFileJobs, nameof(deleteFileJobs));
                if (!deleteFileJobs.Any())
                    throw new ArgumentNullException(nameof(deleteFileJobs));

                // These ids must equal RemoveResponseId and RestoreResponseId, because
                // ProcessAttentionResponse dispatches on them.
                _responses.Add(new AttentionResponse(
                    RemoveResponseId,
                    Resources.DeleteConfirmationAttentionIncidentResponseRemove,
                    true));

                _responses.Add(new AttentionResponse(
                    RestoreResponseId,
                    Resources.DeleteConfirmationAttentionIncidentResponseRestore,
                    false));

                // Placeholder only; UpdateDeleteFileJobs replaces it with the formatted count
                // straight away.
                Description = "";

                UpdateDeleteFileJobs(deleteFileJobs);

                // DriveType comes from the first job's subscription and stays fixed for the
                // incident's lifetime, even when later updates change the job list.
                DriveType = _deleteFileJobs.FirstOrDefault().Subscription.DriveType;
            }

            // Implementation

            private void UpdateDescription()
            {
                // The job count is the only format argument, so the text is rebuilt every time the
                // job list is replaced.
                Description = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.DeleteConfirmationAttentionIncidentDescription,
                    _deleteFileJobs.Count);
            }

            public void UpdateDeleteFileJobs(IEnumerable<IJob> newDeleteFileJobs)
            {
                // ToList takes a snapshot, so later changes to the manager's answered-path set,
                // which the passed lazy query reads, cannot alter this list.
                _deleteFileJobs = newDeleteFileJobs.ToList();
                UpdateDescription();
            }

            // Members

            private List<IJob> _deleteFileJobs = new List<IJob>();
            private readonly List<IAttentionResponse> _responses = new List<IAttentionResponse>();

            /// <summary>
            /// Captured once at construction; ProcessAttentionResponse subtracts it from the
            /// response time to log how long the dialog was shown.
            /// </summary>
            private readonly DateTime _createTime = DateTime.Now;

            /// <summary>
            /// Set by the manager on the first response so a repeated answer to the same incident
            /// is ignored.
            /// </summary>
            public bool Answered { get; set; }

            public string DriveType { get; }

            public string Title => Resources.DeleteConfirmationAttentionIncidentTitle;

            public string Description { get; set; }

            public AttentionIconType Icon => AttentionIconType.DeleteNotification;

            public DateTime CreateTime => _createTime;

            /// <summary>
            /// Returns a fresh list so callers cannot modify the incident's own job list.
            /// </summary>
            public IEnumerable<IJob> GetJobs() => _deleteFileJobs.ToList();
            public IEnumerable<IAttentionResponse> Responses => _responses;
        }

        // Construction
        public DeleteConfirmationManager(Common.Contracts.Interfaces.IFeatureFlags featureFlags, ILogger logger, Common.Contracts.Interfaces.ISyncStatusEnabled syncStatusEnabled, IUndoBatchHandlerFactory undoBatchHandlerFactory, IDeleteConfirmationJobFilterProvider jobFilterProvider, IDeleteConfirmationAnalyticsRecorder analytics,
            IAuthenticator authenticator)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(syncStatusEnabled, nameof(syncStatusEnabled));
            Check.IsNotNull(undoBatchHandlerFactory, nameof(undoBatchHandlerFactory));
            Check.IsNotNull(jobFilterProvider, nameof(jobFilterProvider));
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(authenticator, nameof(authenticator));
            _lastJobList = ImmutableList<IJob>.Empty;
            _logger = logger.CreateContextLogger(Tags, null);
            _deleteThresholdEnabled = featureFlags.DeleteConfirmation;
            // A missing or too-small threshold falls back to the default of 1: a flag value of
            // null or 0 gives 1, while 25 stays 25.
            _fileCountThreshold = featureFlags.DeleteConfirmationFileThreshold is null or < DefaultFileCountThreshold
                ? DefaultFileCountThreshold
                : featureFlags.DeleteConfirmationFileThreshold.Value;

            _logger.Log(
                LogType.Debug,
                Common.Utilities.Tags.DeleteNotifications,
                "Delete notification settings: notificationEnabled={NotificationEnabled}, fileThreshold={FileThreshold}",
                _deleteThresholdEnabled,
                _fileCountThreshold);

            _syncStatusEnabled = syncStatusEnabled;
            _undoBatchHandlerFactory = undoBatchHandlerFactory;
            _jobFilterProvider = jobFilterProvider;
            _analytics = analytics;
            _authenticator = authenticator;
            // Subscribing last means the handlers can only run once every field they read has been
            // assigned.
            SubscribeEvents();
        }


        // Implementation

        public IJobFilter UpdateParticipantStateAndGetFilter(IEnumerable<IJob> jobs)
        {
            // With the feature off no state is tracked and the provider is asked for the
            // no-confirmation filter.
            if (!_deleteThresholdEnabled)
                return _jobFilterProvider.GetJobFilter(false);

            bool deleteConfirmationNeeded;
            PendingNotifications pending;
            lock (_stateLock)
            {
                // The immutable snapshot is replaced wholesale each cycle, so
                // GetAttentionIncidents and the response handlers later read exactly the list seen
                // here.
                _lastJobList = _lastJobList.Clear();
                _lastJobList = _lastJobList.AddRange(jobs);
                // Incident refresh and the confirmation decision share one locked section, so a
                // concurrent response cannot change the answered set between them.
                pending = JobsListChanged(jobs);
                deleteConfirmationNeeded = DeleteConfirmationNeeded(jobs);
            }

            // outside of lock
            RaiseNotifications(pending);

            return _jobFilterProvider.GetJobFilter(deleteConfirmationNeeded);
        }

        private bool DeleteConfirmationNeeded(IEnumerable<IJob> jobs)
        {
            // With sync disabled confirmation is never needed, which also makes
            // GetAttentionIncidents drop any open incident.
            if (!_syncStatusEnabled.IsSyncEnabled())
                return false;

            // Counts delete-file jobs whose path has not been answered; with a threshold of 3, two
            // new deletions plus one already-answered path count as 2 and need no confirmation.
            return jobs.Count(x => IsUnansweredDeleteFileJob(x)) >= _fileCountThreshold;
        }

        private readonly string[] Tags = new[] { "DeleteConfirmationManager" };

        /// <summary>
        /// Refreshes the open incident's job list and works out which events the caller should
        /// raise. An incident holding 4 jobs and a new list with 6 unanswered deletions yields
        /// AttentionSourceUpdated only. No incident and 6 at or above the threshold yields
        /// AttentionSourceUpdated plus the optional process-rules flag. An incident with an
        /// unchanged count, or no incident and a count below the threshold, yields None.
        /// </summary>
        private PendingNotifications JobsListChanged(IEnumerable<IJob> currentJobs, bool sendProcessRulesChangedEvent = false)
        {
            var unansweredDeleteFilesJobs = GetUnansweredDeleteFileJobsFromJobList(currentJobs);

            // The count is taken before RemoveUnneededAnsweredPaths prunes the set; pruning only
            // removes paths absent from the current jobs, so the lazy query yields the same jobs
            // when enumerated again below.
            var unansweredDeleteFilesCount = unansweredDeleteFilesJobs.Count();

            RemoveUnneededAnsweredPaths(currentJobs);

            int? currentUnansweredFileJobCount = null;
            if (_incident != null)
            {
                // The old count is read before the update so a change in the number of pending
                // deletions can be detected.
                currentUnansweredFileJobCount = _incident.GetJobs().Count();
                _incident.UpdateDeleteFileJobs(unansweredDeleteFilesJobs);
            }

            // If the number of unanswered file incident changes, we need to notify the
            // incidents provider
            if (currentUnansweredFileJobCount.HasValue && currentUnansweredFileJobCount != unansweredDeleteFilesCount)
                return new(true, false);
            else if (unansweredDeleteFilesCount >= _fileCountThreshold)
                return _incident is null ? new(true, sendProcessRulesChangedEvent) : PendingNotifications.None;
            else
                return PendingNotifications.None;
        }

        /// <summary>
        /// Forgets answered paths that no longer appear among the delete-file jobs, so a file that
        /// is deleted again later is prompted for afresh; paths are compared ignoring case, like
        /// the set itself.
        /// </summary>
        private void RemoveUnneededAnsweredPaths(IEnumerable<IJob> currentJobs)
        {
            var currentDeleteFileJobsPathSet = new HashSet<string>(GetDeleteFileJobs(currentJobs).Select(j => GetDeleteFileJobPath(j)), StringComparer.OrdinalIgnoreCase);
            // Iterates over a ToList copy because entries are removed from the set during the
            // loop.
            _answeredDeletedFilePaths.ToList().ForEach(answeredPath =>
            {
                if (!currentDeleteFileJobsPathSet.Contains(answeredPath))
                    _answeredDeletedFilePaths.Remove(answeredPath);
            });
        }

        /// <summary>
        /// Process-rules listeners are told before attention listeners; callers invoke this outside
        /// _stateLock so handlers that call back into the manager run without the lock held.
        /// </summary>
        private void RaiseNotifications(PendingNotifications pending)
        {
            if (pending.NotifyProcessRulesChanged)
                ProcessRulesChanged?.Invoke(this, new EventArgs());

            if (pending.NotifyAttentionSourceUpdated)
                AttentionSourceUpdated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Used to keep track of delete file jobs that the confirmation dialog has pushed for
        /// Deleting or Restoring. We don't want to push them every DALM cycle, but we do want
        /// to continue to not sync them. But once no files are in the _answeredDeletedFilePaths
        /// stop checking for them.
        /// Case: Add and delete the folder: It should not delete since it hasn't shown yet.
        /// </summary>
        private readonly ConcurrentSet<string> _answeredDeletedFilePaths = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Guards _incident, _lastJobList and the answered-path changes; the undo continuation also
        /// takes it before removing paths.
        /// </summary>
        private readonly object _stateLock = new();

        private static bool IsDeleteFileJob(IJob job) => job.Type == JobType.DeleteFile;

        private bool IsUnansweredDeleteFileJob(IJob job) => IsDeleteFileJob(job) && !_answeredDeletedFilePaths.Contains(GetDeleteFileJobPath(job));

        /// <summary>
        /// A null Path is passed to ExceptionUtils.GetNonNullOrThrow rather than dereferenced here.
        /// </summary>
        private static string GetDeleteFileJobPath(IJob job)
        {
            // Note: This method should only be called with DeleteFile types

            Check.IsNotNull(job, nameof(job));

            if (job.Type == JobType.DeleteFile)
                return ExceptionUtils.GetNonNullOrThrow(job.Path, nameof(job.Path), nameof(GetDeleteFileJobPath)).Value;

            throw new InvalidOperationException($"Non delete job type {job.Type} passed to {nameof(GetDeleteFileJobPath)}");
        }

        /// <summary>
        /// Returns false only for a null incident; an incident other than the current one is logged
        /// as a warning with the current incident's title, description and paths, but still
        /// accepted, so a response to a superseded dialog still applies.
        /// </summary>
        private bool CheckForIncidentOwnership(DeleteConfirmationAttentionIncident incident)
        {
            const string errorMessage = "Supplied incident does not match internal incident";
            if (incident is null)
            {
                _logger.Log(LogType.Error, $"{nameof(DeleteConfirmationManager)}.{nameof(ApproveDeleteIncident)} supplied null incident");
                return false;
            }

            if (!ReferenceEquals(incident, _incident))
            {
                var diagnostics = new KeyValuePair<string, string>[]
                {
                    new("InternalTitle", _incident == null ? "null" : _incident!.Title),
                    new("InternalDescription", _incident == null ? "null" : _incident!.Description),
                    new("InternalPaths", _incident == null ? "null" : String.Join(";", _incident.GetJobs().Select(x => x.Path?.Value ?? ""))),
                };

                _logger.Log(LogType.Warning, diagnostics, errorMessage);
            }

            return true;
        }

        /// <summary>
        /// Adds the incident's paths to the answered set so they stop counting toward the
        /// threshold, recomputes incident state from the last snapshot and always requests
        /// ProcessRulesChanged so the filter can be re-evaluated without those jobs.
        /// </summary>
        private PendingNotifications ApproveDeleteIncident(DeleteConfirmationAttentionIncident incident)
        {
            if (incident.Answered)
                return PendingNotifications.None;

            // Marked answered before the ownership check, so even a rejected response cannot be
            // repeated for this incident.
            incident.Answered = true;

            if (!CheckForIncidentOwnership(incident))
                return PendingNotifications.None;

            incident.GetJobs().Select(GetDeleteFileJobPath).ToList().ForEach(path => _answeredDeletedFilePaths.Add(path));
            var result = JobsListChanged(_lastJobList);
            result = result with { NotifyProcessRulesChanged = true };
            return result;
        }

        /// <summary>
        /// Marks the paths answered at once so they are neither counted nor prompted while the undo
        /// runs, then starts the batch undo on a pool thread and returns without waiting for it.
        /// </summary>
        private PendingNotifications DeclineDeleteIncident(DeleteConfirmationAttentionIncident incident)
        {
            if (incident.Answered)
                return PendingNotifications.None;

            incident.Answered = true;

            if (!CheckForIncidentOwnership(incident))
                return PendingNotifications.None;

            var jobsList = incident.GetJobs().ToList();
            jobsList.ForEach(x => _answeredDeletedFilePaths.Add(GetDeleteFileJobPath(x)));

            var pending = JobsListChanged(_lastJobList);

            // Nothing awaits this task; the ContinueWith below has no continuation options, so it
            // runs whether the undo succeeds, fails or is cancelled.
            _ = Task.Run(() =>
            {
                using (_logger?.CreatePerformanceLog(LogType.Verbose,
                    "Process batch undo delete files of {jobCount} jobs", jobsList.Count))
                {
                    _undoBatchHandlerFactory.CreateUndoBatchHandler()
                        .ExecuteBatchUndoAsync(jobsList)
                        .ContinueWith(_ =>
                        {
                            // After the undo finishes the paths are forgotten, so if the deletions
                            // show up again they count and can raise a new prompt; attention
                            // listeners are told outside the lock.
                            lock (_stateLock)
                            {
                                jobsList.ForEach(job =>
                                {
                                    var path = GetDeleteFileJobPath(job);
                                    _answeredDeletedFilePaths.Remove(path);
                                });
                            }

                            AttentionSourceUpdated?.Invoke(this, EventArgs.Empty);
                        }, TaskScheduler.Default)
                        .FireAndForget();
                }
            });

            return pending;
        }

        private static IEnumerable<IJob> GetDeleteFileJobs(IEnumerable<IJob> jobs)
                    => jobs.Where(x => IsDeleteFileJob(x));

        private IEnumerable<IJob> GetUnansweredDeleteFileJobsFromJobList(IEnumerable<IJob> jobs)
                => jobs.Where(x => IsDeleteFileJob(x) && !_answeredDeletedFilePaths.Contains(GetDeleteFileJobPath(x)));

        /// <summary>
        /// Creates the incident on first need from the unanswered jobs of the last snapshot, keeps
        /// the same instance while confirmation stays needed and discards it once it is not,
        /// returning a list of zero or one incident. DeleteConfirmationNeeded implies at least one
        /// unanswered job because the threshold is at least 1, which satisfies the incident
        /// constructor's non-empty check.
        /// </summary>
        public IEnumerable<IAttentionIncident> GetAttentionIncidents()
        {
            lock (_stateLock)
            {
                var incidents = new List<IAttentionIncident>();
                if (DeleteConfirmationNeeded(_lastJobList))
                {
                    if (_incident == null)
                        _incident = new DeleteConfirmationAttentionIncident(GetUnansweredDeleteFileJobsFromJobList(_lastJobList));
                }
                else
                {
                    _incident = null;
                }

                if (_incident != null)
                    incidents.Add(_incident);

                return incidents;
            }
        }

        private const string RemoveResponseId = "remove";
        private const string RestoreResponseId = "restore";
        /// <summary>
        /// Lower bound for the threshold; configured values below it are replaced by it.
        /// </summary>
        private const int DefaultFileCountThreshold = 1;

        /// <summary>
        /// Only DeleteConfirmationAttentionIncident is handled; analytics and the shown-time log
        /// are written before dispatch, even for an unknown response id.
        /// </summary>
        public void ProcessAttentionResponse(IAttentionIncident incident, string responseId)
        {
            if (incident is not DeleteConfirmationAttentionIncident delConfIncident)
            {
                _logger.Log(LogType.Error, $"{nameof(DeleteConfirmationManager)}.{nameof(ProcessAttentionResponse)} " +
                    "passed unowned incident type {incidentTypeName}", incident.GetType().Name);
                return;
            }

            var jobCount = delConfIncident.GetJobs().Count();

            // Log analytics about the user's response
            _analytics.LogResponseAnalytics(incident, responseId, jobCount);

            // Log how long the notification was shown before responding
            var notificationShownTime = DateTime.Now - delConfIncident.CreateTime;
            _logger.Log(LogType.Debug, Common.Utilities.Tags.DeleteNotifications,
                new[] { KeyValuePairUtils.CreateStringPair("NotificationShownSeconds",
                    notificationShownTime.TotalSeconds) },
                "Delete attention incident answered with {responseId} for {count} files",
                responseId, jobCount);

            PendingNotifications pending;
            lock (_stateLock)
            {
                // Both handlers change the answered set and the incident, hence the lock; an
                // unknown id changes nothing and leaves the incident unanswered.
                switch (responseId)
                {
                    case RestoreResponseId:
                        pending = DeclineDeleteIncident(delConfIncident);
                        break;
                    case RemoveResponseId:
                        pending = ApproveDeleteIncident(delConfIncident);
                        break;
                    default:
                        _logger.Log(LogType.Error, $"{nameof(DeleteConfirmationManager)}.{nameof(ProcessAttentionResponse)} passed unknown response id {{responseId}}", responseId);
                        pending = PendingNotifications.None;
                        break;
                }
            }

            // Outside of lock
            RaiseNotifications(pending);
        }
        /// <summary>
        /// Raised through RaiseNotifications, after an approval in the shown code.
        /// </summary>
        public event EventHandler ProcessRulesChanged;
        /// <summary>
        /// Raised whenever the set of incidents to show may have changed.
        /// </summary>
        public event EventHandler<EventArgs> AttentionSourceUpdated;

        private void SubscribeEvents()
        {
            _syncStatusEnabled.SyncEnabledChanged += SyncEnabled_StatusChanged;
            _authenticator.LoginStatusChanged += Authenticator_LoginStatusChanged;
        }

        private void UnsubscribeEvents()
        {
            _syncStatusEnabled.SyncEnabledChanged -= SyncEnabled_StatusChanged;
            _authenticator.LoginStatusChanged -= Authenticator_LoginStatusChanged;
        }

        /// <summary>
        /// Signals only while an incident is open; a later GetAttentionIncidents call drops it if
        /// sync is now disabled.
        /// </summary>
        private void SyncEnabled_StatusChanged(object sender, EventArgs e)
        {
            bool wasIncident;
            lock (_stateLock)
            {
                wasIncident = _incident != null;
            }
            if (wasIncident)
                AttentionSourceUpdated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// We need to clear the DelConfAIncident on login status changed so the user is not prompted between logins.
        /// </summary>
        private void Authenticator_LoginStatusChanged(object sender, EventArgs e)
        {
            if (!_authenticator.IsAuthenticated())
            {
                // We only need to clear the login delete confirmation attention incident if logging out.
                lock (_stateLock)
                {
                    // Clearing the snapshot too means GetAttentionIncidents returns nothing until
                    // the next cycle supplies jobs.
                    _incident = null;
                    _answeredDeletedFilePaths.Clear();
                    _lastJobList = _lastJobList.Clear();
                }
                AttentionSourceUpdated?.Invoke(this, new EventArgs());
            }
        }

        #region Dispose Pattern

        /// <summary> To detect redundant calls </summary>
        private bool _disposed = false;

        /// <summary> Releases all of the unmanaged and managed resources used by this instance. </summary>
        public void Dispose() => Dispose(true);

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // Second and later calls do nothing, so the handlers are unsubscribed only once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                UnsubscribeEvents();
            }

            _disposed = true;
        }
        #endregion  // Dispose

        private readonly ILogger _logger;
        private readonly Common.Contracts.Interfaces.ISyncStatusEnabled _syncStatusEnabled;
        private readonly IUndoBatchHandlerFactory _undoBatchHandlerFactory;
        private readonly IDeleteConfirmationJobFilterProvider _jobFilterProvider;
        private readonly IDeleteConfirmationAnalyticsRecorder _analytics;
        private readonly IAuthenticator _authenticator;
        /// <summary>
        /// At most one incident exists at a time; null means none is open.
        /// </summary>
        private DeleteConfirmationAttentionIncident? _incident = null;
        /// <summary>
        /// Last job list passed in by the controller; empty after construction and after logout.
        /// </summary>
        private ImmutableList<IJob> _lastJobList;
        private readonly int _fileCountThreshold;
        private readonly bool _deleteThresholdEnabled;
    }
}
