/*
 * Keeps an in-memory, sorted set of jobs and runs them on one background loop that the constructor
 * starts. Callers replace one family of jobs at a time through a job setter from
 * AcquireJobSetterAsync, which is handed the shared semaphore and SetJobs. SetJobs reconciles job
 * errors with the error manager, queues new jobs, re-sorts the set, raises change notifications
 * and wakes the loop. The loop waits on an auto-reset signal, then RunAsync holds the same
 * semaphore while it picks ready jobs that the controller's filter allows, running them one at a
 * time or several at once up to the configured parallelism. RunJob turns each outcome into a
 * history entry, a retryable error kept by the error manager, or a fatal state that drops the job.
 * StopRunningJobs has to be called before Dispose to end the loop.
 */
using Autodesk.Common.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Exceptions;
using Melvitia.Core.JobCommands;
using Melvitia.Core.JobErrorManager;
using Melvitia.Core.JobHistorian;
using Melvitia.Core.Notifications;
using Melvitia.Core.Properties;
using MediatR;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Nito.AsyncEx;
using Nito.Disposables;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class JobProcessor : IJobProcessor
    {
        #region Fields

        private readonly JobProcessorOptions _options;
        private readonly ILogger _logger;
        /// <summary>
        /// Cancelled only by StopRunningJobs when cancelCurrent is true. Its token is passed to the
        /// runner loop and to every job run.
        /// </summary>
        private readonly CancellationTokenSource _jobCancellationToken = new CancellationTokenSource();

        /// <summary>
        /// Immutable list that is replaced as a whole, so readers enumerate a stable snapshot.
        /// RunJob removes finished jobs through ImmutableInterlocked.Update so that parallel job
        /// tasks do not lose each other's removals.
        /// </summary>
        private ImmutableList<IJob> _jobSet;
        /// <summary>
        /// Auto-reset: each Set releases a single WaitAsync in StartWaitingForJobs. Several sets
        /// made while nobody is waiting collapse into one pending wake-up.
        /// </summary>
        private readonly AsyncAutoResetEvent _jobsCanRunSignal;
        /// <summary>
        /// Manual-reset flag set by SetJobs, AcquireJobSetterAsync and StopRunningJobs. It tells a
        /// dispatch round in progress to stop taking jobs from its stale queue. RunAsync resets it
        /// only after taking the semaphore.
        /// </summary>
        private readonly AsyncManualResetEvent _jobQueueInterrupted;
        private JobProcessorStatus _status;
        private bool _isDisposed;
        /// <summary>
        /// Written by StopRunningJobs on the caller's thread and read on the runner loop, hence
        /// volatile.
        /// </summary>
        private volatile bool _isStopping;
        private readonly IJobHistorian _jobHistorian;
        private readonly IJobErrorManager _jobErrorManager;
        /// <summary>
        /// Single-slot gate held for a whole dispatch round in RunAsync. It is also handed to
        /// JobSetter.CreateJobSetterAsync.
        /// </summary>
        private readonly SemaphoreSlim _jobSemaphore;
        private readonly Task _jobRunnerTask;
        private readonly IJobProcessorController _jobProcessorController;
        private readonly IJobProcessorSettings _jobProcessorSettings;
        private readonly IJobSorter _jobSorter;

        /// <summary>
        /// Used whenever the settings leave JobParallelism null.
        /// </summary>
        private const int _jobParallelismDefault = 4;

        private readonly IMediator _mediator;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Every dependency is checked before use. The runner loop is started here, before the
        /// events are subscribed; it just waits on the signal until SetJobs, a rule change or
        /// StopRunningJobs sets it.
        /// </summary>
        public JobProcessor(
            IOptions<JobProcessorOptions> options,
            IJobErrorManager jobErrorManager,
            IJobHistorian jobHistorian,
            IJobProcessorController jobProcessorController,
            IJobProcessorSettings jobProcessorSettings,
            IJobSorter jobSorter,
            ILogger logger,
            IMediator mediator)
        {
            Autodesk.Extensions.Check.IsNotNull(options, nameof(options));
            Autodesk.Extensions.Check.IsNotNull(jobErrorManager, nameof(jobErrorManager));
            Autodesk.Extensions.Check.IsNotNull(jobHistorian, nameof(jobHistorian));
            Autodesk.Extensions.Check.IsNotNull(jobProcessorController, nameof(jobProcessorController));
            Autodesk.Extensions.Check.IsNotNull(jobProcessorSettings, nameof(jobProcessorSettings));
            Autodesk.Extensions.Check.IsNotNull(jobSorter, nameof(jobSorter));
            Autodesk.Extensions.Check.IsNotNull(logger, nameof(logger));
            Autodesk.Extensions.Check.IsNotNull(mediator, nameof(mediator));
            _mediator = mediator;

            _options = options.Value;
            _logger = logger.CreateContextLogger(Tags.JobProcessor);
            _jobHistorian = jobHistorian;
            _jobErrorManager = jobErrorManager;
            _jobProcessorController = jobProcessorController;
            _jobProcessorSettings = jobProcessorSettings;
            _jobSorter = jobSorter;
            _jobSet = ImmutableList.Create<IJob>();
            _jobsCanRunSignal = new AsyncAutoResetEvent(false);
            _jobQueueInterrupted = new AsyncManualResetEvent(false);
            _jobSemaphore = new SemaphoreSlim(1, 1);
            _jobRunnerTask = StartWaitingForJobs(_jobCancellationToken.Token);
            _jobRunnerTask.AwaitTaskToPropagateExceptions();

            SubscribeToEvents();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Both handlers can lead to work. A retry-ready batch raises a sync or subscription
        /// request, and a rule change may wake the loop.
        /// </summary>
        private void SubscribeToEvents()
        {
            _jobErrorManager.JobsReadyForRetry += JobErrorManager_JobsReadyForAutoRetry;
            _jobProcessorController.ProcessRulesChanged += JobProcessorController_ProcessRulesChanged;
        }

        /// <summary>
        /// Called from Dispose so the dependencies stop calling into a disposed processor.
        /// </summary>
        private void UnsubscribeToEvents()
        {
            _jobErrorManager.JobsReadyForRetry -= JobErrorManager_JobsReadyForAutoRetry;
            _jobProcessorController.ProcessRulesChanged -= JobProcessorController_ProcessRulesChanged;
        }

        /// <summary>
        /// New rules can make filtered jobs eligible again. The loop is woken only if at least one
        /// job passes the new filter, or if the set is empty.
        /// </summary>
        private void JobProcessorController_ProcessRulesChanged(object sender, EventArgs e)
        {
            ProcessJobsIfOnline();
        }
        #endregion Methods

        #region Properties

        public event EventHandler JobsChanged;

        public event EventHandler StatusChanged;

        public event EventHandler<JobEventArgs> JobStarted;

        public event EventHandler<JobEndedEventArgs> JobEnded;

        public event EventHandler ManualSyncRequest;

        public event EventHandler<JobsEventArgs> ManualRetrySubscriptionsRequest;

        /// <summary>
        /// The setter raises StatusChanged on every assignment, even when the value does not
        /// change. RunAsync sets Running on entry and Idle in its finally block.
        /// </summary>
        public JobProcessorStatus Status
        {
            get
            {
                return _status;
            }
            private set
            {
                _status = value;
                StatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Queued jobs are counted along with running ones, over the current snapshot.
        /// </summary>
        public int JobRunningCount
        {
            get
            {
                return _jobSet.Count(j => j.State is JobState.Running || j.State is JobState.Queued);
            }
        }

        /// <summary>
        /// Conflicts are added separately because SetJobs never passes conflict errors to the error
        /// manager.
        /// </summary>
        public int JobFailedCount
        {
            get
            {
                return _jobErrorManager.ErrorCount + ConflictCount;
            }
        }

        /// <summary>
        /// Recomputed only when a Sync family is set; other families leave the last value in place.
        /// </summary>
        public int ConflictCount { get; private set; }

        public int JobFailedWithSeverityErrorCount
        {
            get
            {
                return _jobErrorManager.ErrorWithSeverityErrorCount + ConflictCount;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Only raises the event. The sync itself is done by whoever handles ManualSyncRequest.
        /// </summary>
        public void ManualSync()
        {
            ManualSyncRequest?.Invoke(this, EventArgs.Empty);
        }

        public bool MarkJobForRetry(JobValueId jobValueId)
        {
            return _jobErrorManager.MarkJobErrorForRetry(jobValueId);
        }

        /// <summary>
        /// Returns null when the error manager holds no error for the id.
        /// </summary>
        public string GetSupportDiagnostics(JobValueId jobValueId)
        {
            return _jobErrorManager.GetJobErrorOrDefault(jobValueId)?.SupportDiagnostics;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the current immutable snapshot. Later replacements of the field do not affect an
        /// enumeration already in progress.
        /// </summary>
        public IEnumerable<IJob> GetJobSet()
        {
            return _jobSet;
        }

        /// <summary>
        /// Jobs whose state is not a failure give null in the comparison and are left out.
        /// </summary>
        public IEnumerable<IJob> GetFailedWithSeverityErrorJobSet()
        {
            return _jobSet.Where(j => (j.State as IJobStateFailure)?.Details.SeverityLevel == Common.Contracts.Interfaces.SeverityLevel.Error);
        }

        /// <summary>
        /// Replaces all jobs of one family with the given list. Old jobs are removed and errors are
        /// reconciled before any job state is touched, and the set is sorted before the loop is
        /// woken. For example, a Sync list of three jobs with one conflict error and one ordinary
        /// error sets ConflictCount to 1 and hands only the ordinary error to the error manager.
        /// </summary>
        private void SetJobs(IEnumerable<IJob> jobs, DriveJobFamily jobFamily, bool clearStaleJobErrors = false)
        {
            List<IJob> jobList = jobs.ToList();
            // Set before validation, so a running dispatch round is interrupted even when this
            // call then throws.
            _jobQueueInterrupted.Set();

            // The check uses exact family equality, while the removal below uses IsSameJobFamily,
            // which also receives the drive type.
            if (jobList.Exists(j => j.Family != jobFamily.Family))
            {
                throw new InvalidOperationException("All jobs supplied in the jobs parameter must have the same family as the jobFamily parameter");
            }

            // Remove old jobs of the same family as the incomming jobs.
            _jobSet = _jobSet.RemoveAll(j => jobFamily.IsSameJobFamily(j.Family, j.Subscription.DriveType));

            // Check for and clear orphaned errors.
            _jobErrorManager.PurgeOrphanedAndMarkedForRetryErrors(new List<JobValueId>(jobList.Select(j => j.ValueId)), jobFamily.Family);

            // Conflicts are recounted only for Sync lists, and only from the incoming list.
            if (jobFamily.Family == JobFamily.Sync)
            {
                ConflictCount = jobList.Select(j => j.State).OfType<JobState.Error>().Count(j => j.Details.IsConflict);
            }

            // Add errored scans to the error manager
            foreach (JobState.Error error in jobList.Select(j => j.State).OfType<JobState.Error>().Where(e => !e.Details.IsConflict))
            {
                // Conflict errors are kept out of the error manager; they are counted through
                // ConflictCount instead.
                _jobErrorManager.AddOrUpdateError(error.Details);
            }

            // Clear job errors when the job does not have a corresponding job error,
            // to prevent a job from having a job error when it should not.
            if (clearStaleJobErrors)
            {
                // Jobs that arrive in an error state keep their stored error. Only the other jobs
                // lose it, and the loop below then finds nothing to reapply for them.
                foreach (IJob job in jobList.Where(j => !(j.State is JobState.Error)))
                {
                    _jobErrorManager.RemoveJobError(job.ValueId);
                }
            }

            // Assign job error to the job as the state when we get any from the error manager.
            // We pull from the error manager regardless of job.State type because this emulates starting a connection with no error,
            // then being stopped before the sync was done. When the connection starts the second time,
            // if we did not retrieve the error from the ErrorManager again we wouldn't have an error.
            foreach (IJob job in jobList.Where(j => !(j.State is JobState.Error)))
            {
                // A stored error takes precedence over the incoming state of a job that did not
                // arrive as an error.
                JobFailureDetails jobFailureDetails = _jobErrorManager.GetJobErrorOrDefault(job.ValueId);

                if (jobFailureDetails != null)
                {
                    job.Error(jobFailureDetails);
                }

                // Retry commands are assigned here only to jobs that did not arrive in an error
                // state.
                AssignJobProcessorCommandsToJob(job);
            }

            // Queue new jobs.
            foreach (IJob job in jobList.Where(j => j.State is JobState.Created))
            {
                // Only Created jobs are queued; jobs in any other state keep that state.
                job.Queue();
            }

            _jobSet = _jobSet.AddRange(jobList);

            // The sorter's order is the order in which RunAsync scans and enqueues jobs, so it
            // decides priority.
            IEnumerable<IJob> sorterJobSet = _jobSorter.OrderJobs(_jobSet);
            _jobSet = ImmutableList.CreateRange<IJob>(sorterJobSet);

            _logger.Log(LogType.Information, "Signaling that jobs have changed. Current job count {jobCount}, errors: {errorCount}, conflicts: {conflictCount}", _jobSet.Count, _jobErrorManager.ErrorCount, ConflictCount);

            JobsChanged?.Invoke(this, EventArgs.Empty);
            // The mediator notification is published after the JobsChanged handlers have run.
            _mediator.Publish(new JobsChanged());

            ProcessJobsIfOnline();
        }

        /// <summary>
        /// Getting the filter also refreshes the controller's participant state. An empty set does
        /// not count as all filtered, so the loop is still woken, and RunAsync then exits after
        /// finding nothing ready.
        /// </summary>
        private void ProcessJobsIfOnline()
        {
            IJobFilter jobFilter = _jobProcessorController.UpdateParticipantStateAndGetJobFilter(_jobSet);
            bool allJobsAreFiltered = CheckIfAllJobsAreFiltered(_jobSet, jobFilter);

            if (!allJobsAreFiltered)
            {
                _jobsCanRunSignal.Set();
            }
        }

        /// <summary>
        /// Each loop iteration is one dispatch round under the semaphore. The method returns to
        /// StartWaitingForJobs when everything is filtered, nothing is ready, stopping is requested
        /// or the token is cancelled.
        /// </summary>
        private async Task RunAsync(CancellationToken cancellationToken)
        {
            Status = JobProcessorStatus.Running;

            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    // Update the process rules so that we have the most up-to-date list to select from.
                    IJobFilter jobFilter = _jobProcessorController.UpdateParticipantStateAndGetJobFilter(_jobSet);

                    // This first check runs without the semaphore, so a paused or offline state
                    // ends the pass without waiting on a setter.
                    bool allJobsAreFiltered = CheckIfAllJobsAreFiltered(_jobSet, jobFilter);

                    // If all jobs are filtered (e.g. offline or paused)
                    // then exit the loop so this method is no longer running.
                    // RunAsync will be called again when the process rules finally DO allow jobs to run,
                    // e.g. after all connections resume (go online/paused exits).
                    if (allJobsAreFiltered)
                    {
                        break;
                    }

                    // In theory, this should never need to wait because we're checking for all jobs being filtered

                    await _jobSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                    // Reset after the lock is taken, so an interrupt raised while waiting is
                    // discarded. Interrupts raised during the round stay visible to the checks
                    // below.
                    _jobQueueInterrupted.Reset();

                    // Releases the semaphore however the round leaves the block: by break,
                    // continue or exception.
                    using (new Disposable(() =>
                    {
                        _jobSemaphore.Release();
                    }))
                    {
                        // Update the process rules so that we have the most up-to-date list to select from.
                        jobFilter = _jobProcessorController.UpdateParticipantStateAndGetJobFilter(_jobSet);

                        bool allJobsAreFilteredSecondCheck = CheckIfAllJobsAreFiltered(_jobSet, jobFilter);

                        // The filters are checked again because a setter may have replaced the set
                        // while this method waited. Stopping ends the pass here, before anything
                        // new is started.
                        if (allJobsAreFilteredSecondCheck || _isStopping)
                        {
                            break;
                        }

                        // Ends the pass when no job is both ReadyToRun and allowed by the filter.
                        if (_jobSet.TrueForAll(j => !CheckJobReadyToRun(j, jobFilter)))
                        {
                            break;
                        }

                        int jobParallelism = _jobProcessorSettings.JobParallelism ?? _jobParallelismDefault;

                        // Sequential path: it runs the first ready job in sorted order, then
                        // continues the outer loop, which rechecks the filters and takes the
                        // semaphore again before choosing the next job.
                        if (jobParallelism == 1)
                        {
                            IJob job = _jobSet.Find(j => CheckJobReadyToRun(j, jobFilter));

                            if (job is null)
                            {
                                break;
                            }

                            await RunJob(job, cancellationToken);

                            continue;
                        }

                        // Snapshot of the set in sorted order. Jobs added later are not seen until
                        // the next round.
                        Queue<IJob> pendingJobs = new Queue<IJob>(_jobSet);

                        if (!pendingJobs.Any())
                        {
                            break;
                        }

                        List<(IJob Job, Task Task)> activeJobTasks = new List<(IJob Job, Task Task)>();

                        // Each pass first waits for one active task to finish, when any exist,
                        // then refills up to the parallelism limit.
                        do
                        {
                            RemoveCompletedJobTasks(activeJobTasks, cancellationToken);

                            if (_jobQueueInterrupted.IsSet || cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            jobFilter = _jobProcessorController.UpdateParticipantStateAndGetJobFilter(_jobSet);

                            if (CheckIfAllJobsAreFiltered(_jobSet, jobFilter))
                            {
                                break;
                            }

                            // Refilling stops at the limit or while any active job disallows
                            // parallel execution, so such a job always runs alone. For example,
                            // with a parallelism of 4 and three parallel jobs running, one more
                            // job can be started.
                            while (pendingJobs.Any() && activeJobTasks.Count < jobParallelism && !activeJobTasks.Exists(x => !x.Job.AllowsParallelExecution))
                            {
                                // The job is only peeked at, so a job that is not ready yet stays
                                // at the head of the queue while others run.
                                IJob job = pendingJobs.Peek();

                                if (_jobQueueInterrupted.IsSet)
                                {
                                    break;
                                }

                                // A job at the head that is not ready blocks the jobs behind it.
                                // With nothing running, it is dropped from this round's queue.
                                // Otherwise the loop waits for one active task to finish and tries
                                // the same job again.
                                if (!CheckJobReadyToRun(job, jobFilter))
                                {
                                    if (!activeJobTasks.Any())
                                    {
                                        pendingJobs.Dequeue();
                                    }
                                    else
                                    {
                                        // This won't throw as long as there is at least one item in the List
                                        RemoveCompletedJobTasks(activeJobTasks, cancellationToken);
                                    }

                                    continue;
                                }

                                // An exclusive job waits here while the do loop drains the active
                                // tasks one by one. Once none are left, the next pass starts it.
                                if (!job.AllowsParallelExecution && activeJobTasks.Count > 0)
                                {
                                    break;
                                }

                                pendingJobs.Dequeue();

                                // RunJob is started without being awaited. It runs synchronously
                                // up to its first incomplete await before the next job is
                                // considered.
                                activeJobTasks.Add((job, RunJob(job, cancellationToken)));
                            }
                        }
                        while (activeJobTasks.Any());

                        // Reached when an interrupt, cancellation or filter change breaks out
                        // while tasks are still running. It blocks until they finish, or until the
                        // token is cancelled, so the semaphore is not released while jobs are
                        // still active.
                        Task.WaitAll(activeJobTasks.Select(x => x.Task).ToArray(), cancellationToken);
                    }
                }
            }
            finally
            {
                Status = JobProcessorStatus.Idle;
            }
        }

        private static bool CheckJobReadyToRun(IJob job, IJobFilter jobFilter)
        {
            return job.ReadyToRun && jobFilter.AllowJob(job);
        }

        /// <summary>
        /// An empty set gives false, so all filtered means at least one job exists and the filter
        /// allows none of them.
        /// </summary>
        private static bool CheckIfAllJobsAreFiltered(IEnumerable<IJob> jobSet, IJobFilter jobFilter)
            => jobSet.Any() && jobSet.All(job => !jobFilter.AllowJob(job));

        /// <summary>
        /// Blocks until any task ends and removes only that one. A faulted task's exception is not
        /// thrown here, but cancelling the token throws OperationCanceledException out of the
        /// round.
        /// </summary>
        private static void RemoveCompletedJobTasks(List<(IJob, Task)> activeJobTasks, CancellationToken cancellationToken)
        {
            if (activeJobTasks.Any())
            {
                int index = Task.WaitAny(activeJobTasks.Select(x => x.Item2).ToArray(), cancellationToken);
                activeJobTasks.RemoveAt(index);
            }
        }

        /// <summary>
        /// Maps the exception's retry interval to one of the two configured durations. Any other
        /// interval throws, and because this runs inside RunJob's catch block, that exception
        /// leaves RunJob.
        /// </summary>
        private TimeSpan GetAutoRetryDurationForFailedJob(ExpectedException error)
        {
            switch (error.RetryInterval)
            {
                case RetryInterval.Aggressive: return _options.AggressiveAutoRetryDuration;
                case RetryInterval.Normal: return _options.NormalAutoRetryDuration;
                default:
                    throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Only HTTP expected exceptions are classified. Two different codes both mean a name
        /// problem, and unknown codes give None.
        /// </summary>
        internal static IsoNonComplianceType GetIsoNonComplianceType(ExpectedException exception)
        {
            if (!(exception is ExpectedHttpException httpException))
            {
                return IsoNonComplianceType.None;
            }

            switch (httpException.InternalErrorCode)
            {
                case "ERR_ISO_FILE_NAME_INVALID":
                    return IsoNonComplianceType.IsoNameNonCompliant;
                case "CDE_NAME_VALIDATE_FAIL":
                    return IsoNonComplianceType.IsoNameNonCompliant;
                case "ERR_REQUIRED_ATTRIBUTE_VALUE_INVALID":
                    return IsoNonComplianceType.RequiredAttributesNonCompliant;
                case "ERR_ISO_RELATED_ATTRIBUTES_INVALID":
                    return IsoNonComplianceType.RelatedAttributesNonCompliant;
                default:
                    return IsoNonComplianceType.None;
            }
        }

        /// <summary>
        /// Rebuilds the job's commands with one retry command for Sync, Scan or Permissions. Any
        /// other family gets an empty list. Each handler is given this processor and the logger.
        /// </summary>
        private void AssignJobProcessorCommandsToJob(IJob job)
        {
            List<IJobCommand> commands = new List<IJobCommand>();

            switch (job.Family)
            {
                case JobFamily.Sync:
                    commands.Add(new RetrySyncErrorJobCommand(job, new RetryJobHandler(this, _logger)));
                    break;
                case JobFamily.Scan:
                    commands.Add(new RetryScanErrorJobCommand(job, new RetryJobHandler(this, _logger)));
                    break;
                case JobFamily.Permissions:
                    commands.Add(new RetryPermissionsErrorJobCommand(job, new RetryJobHandler(this, _logger)));
                    break;
            }

            job.AddOrUpdateCommands(commands);
        }

        /// <summary>
        /// Each signal runs one RunAsync pass. Cancellation ends the loop, and _isStopping ends it
        /// after the current pass. Exceptions other than cancellation leave this method and fault
        /// the runner task.
        /// </summary>
        private async Task StartWaitingForJobs(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested && !_isStopping)
            {
                try
                {
                    await _jobsCanRunSignal.WaitAsync(cancellationToken).ConfigureAwait(false);
                    await RunAsync(cancellationToken).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Retry-ready Scan, Sync or Permissions errors do not rerun jobs here; they raise a manual
        /// sync request. Subscription retries are forwarded with their job ids, and any other
        /// family throws.
        /// </summary>
        private void JobErrorManager_JobsReadyForAutoRetry(object sender, JobsFamilyEventArgs e)
        {
            if (e.JobFamily == JobFamily.Scan || e.JobFamily == JobFamily.Sync || e.JobFamily == JobFamily.Permissions)
            {
                ManualSync();
                return;
            }
            else if (e.JobFamily == JobFamily.Subscription)
            {
                ManualRetrySubscriptionsRequest?.Invoke(this, new JobsEventArgs(e.JobIds));
                return;
            }

            throw new ArgumentOutOfRangeException(nameof(e));
        }

        #endregion Private Methods

        /// <inheritdoc/>
        public async Task<IJobSetter> AcquireJobSetterAsync()
        {
            // Interrupts the current dispatch round first, so RunAsync stops starting jobs from
            // its queue. The setter is then built from the semaphore and SetJobs.
            _jobQueueInterrupted.Set();

            return await JobSetter.CreateJobSetterAsync(_jobSemaphore, SetJobs).ConfigureAwait(false);
        }

        /// <summary>
        /// The cancellation source is disposed without being cancelled here; to stop the runner
        /// loop, call StopRunningJobs first.
        /// </summary>
        public void Dispose()
        {
            // A second call returns at once. Dispose does not wait for the runner task.
            if (this._isDisposed)
            {
                return;
            }

            this._isDisposed = true;
            UnsubscribeToEvents();
            this._jobSemaphore.Dispose();
            this._jobCancellationToken.Dispose();
        }

        /// <inheritdoc/>
        public Task ShutdownAsync()
        {
            _logger.Log(LogType.Information, "Shutting down JobProcessor.");
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task StopRunningJobs(bool cancelCurrent)
        {
            _logger.Log(LogType.Information, "Stopping all running jobs.");

            // Without cancelCurrent the runner task is not cancelled: it starts no more jobs and
            // ends once the running ones have finished.
            _isStopping = true;
            _jobQueueInterrupted.Set();
            // Wakes a runner that is idle on the signal, so it enters RunAsync, breaks out on
            // _isStopping and then leaves its loop. This lets the await below complete.
            _jobsCanRunSignal.Set();
            if (cancelCurrent)
            {
                _logger.Log(LogType.Information, "Cancelling current job.");
                // Cancels the token shared by the runner loop and every RunJob call, so jobs in
                // progress end through the cancellation path.
                _jobCancellationToken.Cancel();
            }

            // Await Job RunnerTask and wait for error manager async tasks to finish.

            await Task.WhenAll(_jobRunnerTask, _jobErrorManager.ShutdownAsync()).ConfigureAwait(false);

            _logger.Log(LogType.Information, "JobProcessor has been stopped.");
        }

        /// <summary>
        /// Handles one job from start to end. On success the job is removed from the set and
        /// archived. Cancellation and expected exceptions leave it in the set in an error state
        /// with a retry command. Database-lock and other exceptions make it fatal and remove it,
        /// and the general case is rethrown. JobEnded is raised in every path through the finally
        /// block.
        /// </summary>
        private async Task RunJob(IJob job, CancellationToken cancellationToken)
        {
            Exception jobException = null;

            try
            {
                job.PrepareToRun();
                JobStarted?.Invoke(this, new JobEventArgs(job));

                // These tags go to the performance log that times job.RunAsync.
                KeyValuePair<string, string>[] tags =
                {
                    new KeyValuePair<string, string>("job.title", job.GetTitle()),
                    new KeyValuePair<string, string>("job.state", job.State.GetType().Name),
                    new KeyValuePair<string, string>("drive.type", job.Subscription.DriveType)
                };
                using (_logger.CreatePerformanceLog(LogType.Debug, Tags.Telemetry, ActivityKind.Internal, tags, job.Type.ToString()))
                {
                    await job.RunAsync(cancellationToken).ConfigureAwait(false);
                }

                // Removed atomically because parallel RunJob calls can update the set at the same
                // moment.
                ImmutableInterlocked.Update(ref _jobSet, set => set.Remove(job));
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation always maps to an automatic retry at the normal duration.
                // jobException stays null, so JobEnded carries no exception in this case.
                TimeSpan retryDuration = _options.NormalAutoRetryDuration; // Cancellation is retry automatically
                JobFailureDetails cancelledFailureDetails = new JobFailureDetails(job.Family, job.UniqueId, job.ValueId, Resources.JobCancelledMessage, string.Empty, RetryOption.AutomaticRetry, retryDuration, IsoNonComplianceType.None, Common.Contracts.Interfaces.SeverityLevel.Error);
                job.Error(cancelledFailureDetails);

                AssignJobProcessorCommandsToJob(job);

                // The job stays in the set in both branches; the result only changes the log
                // message.
                if (!_jobErrorManager.AddOrUpdateError(cancelledFailureDetails))
                {
                    _logger.Log(LogType.Error, null, null, ex, $"Failed to execute and store {job}");
                    return;
                }

                _logger.Log(LogType.Error, null, null, ex, $"Failed to execute {job}");
                return;
            }
            catch (ExpectedException ex)
            {
                IsoNonComplianceType isoNonComplianceType = GetIsoNonComplianceType(ex);
                // The whole exception is serialized as indented JSON for the failure details.
                string serializedException = JsonConvert.SerializeObject(ex, Formatting.Indented);
                TimeSpan retryDuration = GetAutoRetryDurationForFailedJob(ex);
                JobFailureDetails failureDetails = new JobFailureDetails(job.Family, job.UniqueId, job.ValueId, ex.Message, serializedException, ex.Retry, retryDuration, isoNonComplianceType, ex.SeverityLevel);
                if (ex is IExpectedExceptionWithLearnMoreUrl exceptionWithLearnMoreUrl)
                {
                    failureDetails.LearnMoreUrl = exceptionWithLearnMoreUrl.LearnMoreUrl;
                }
                job.Error(failureDetails);
                jobException = ex;
                AssignJobProcessorCommandsToJob(job);

                if (!_jobErrorManager.AddOrUpdateError(failureDetails))
                {
                    _logger.Log(LogType.Error, null, null, ex, $"Failed to execute and store {job}");
                    return;
                }

                _logger.Log(LogType.Error, null, null, ex, $"Failed to execute {job}");
                return;
            }
            catch (UnableToAcquireDatabaseLockException ex)
            {
                // Swallowed after the fatal handling, while the general catch below rethrows after
                // doing the same.
                FatalHandler(job, ex, ref jobException);
            }
            catch (Exception ex)
            {
                FatalHandler(job, ex, ref jobException);
                // In the sequential path RunJob is awaited, so this exception leaves RunAsync and
                // StartWaitingForJobs, which catches only cancellation.
                throw;
            }
            finally
            {
                // Fatal and Error states end with the captured exception and are not archived. Any
                // other state is archived, and the result goes to the historian when Archive
                // returns one.
                if (job.State is JobState.Fatal)
                {
                    JobEnded?.Invoke(this, new JobEndedEventArgs(job, jobException));
                }
                else if (job.State is JobState.Error)
                {
                    JobEnded?.Invoke(this, new JobEndedEventArgs(job, jobException));
                }
                else
                {
                    IHistoricalJob archivedJob = job.Archive();
                    JobEnded?.Invoke(this, new JobEndedEventArgs(job));
                    if (!(archivedJob is null))
                    {
                        _jobHistorian.AddJob(archivedJob);
                    }
                }
            }
        }

        /// <summary>
        /// Fatal details never retry and are not passed to the error manager. The job is removed
        /// from the set so it is not picked again.
        /// </summary>
        private void FatalHandler(IJob job, Exception ex, ref Exception jobException)
        {
            JobFailureDetails failureDetails = new JobFailureDetails(job.Family, job.UniqueId, job.ValueId, ex.Message, string.Empty, RetryOption.NoRetry, TimeSpan.Zero, IsoNonComplianceType.None, Common.Contracts.Interfaces.SeverityLevel.Error);
            job.Fatal(failureDetails);
            jobException = ex;
            ImmutableInterlocked.Update(ref _jobSet, set => set.Remove(job));
        }
    }
}
