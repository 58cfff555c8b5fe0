/*
 * Turns job processor events into analytics events. The constructor subscribes to the processor's
 * start, end and jobs-changed events. A start stores the current time under the job's UniqueId in
 * a concurrent map. The matching end removes that time and reports the elapsed seconds with a
 * Completed or Failure event. Each jobs-changed event checks whether only blocked queued jobs and
 * errors are left. If so, it logs and tracks one summary event, throttled by a cooldown measured
 * with the environment's tick count.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Core.JobProcessor
{
    class JobProcessorAnalytics
    {
        readonly IJobProcessor _jobProcessor;
        readonly IAnalytics _analytics;
        readonly IEnvironment _environment;
        readonly ILogger _logger;

        /// <summary>
        /// Start times keyed by job UniqueId. An entry exists only between a tracked start and its
        /// end, so a job whose start analytics were null never produces an end event.
        /// </summary>
        readonly ConcurrentDictionary<Guid, DateTimeOffset> _jobTimings = new ConcurrentDictionary<Guid, DateTimeOffset>();

        /// <summary>
        /// Minimum gap between blocked-jobs events: 300,000 in the units of the environment's
        /// TickCount.
        /// </summary>
        const int BlockedJobsEventCooldown = 5 * 60 * 1000;
        /// <summary>
        /// Starts at int.MinValue so the first check passes. The first comparison is against
        /// -2,147,183,648, which stays within int range.
        /// </summary>
        int _lastBlockedJobsEventTime = int.MinValue;

        public JobProcessorAnalytics(IJobProcessor jobProcessor, IAnalytics analytics, IEnvironment environment, ILogger logger)
        {
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(environment, nameof(environment));
            Check.IsNotNull(logger, nameof(logger));

            _jobProcessor = jobProcessor;
            _analytics = analytics;
            _environment = environment;
            _logger = logger.CreateContextLogger(new[] { nameof(JobProcessorAnalytics) }, null);

            _jobProcessor.JobStarted += JobProcessor_JobStarted;
            _jobProcessor.JobEnded += JobProcessor_JobEnded;
            _jobProcessor.JobsChanged += JobProcessor_JobsChanged;
        }

        void JobProcessor_JobStarted(object sender, JobEventArgs e)
        {
            var analytics = e.Job.GetAnalytics(isStart: true);

            if (analytics == null)
                return;

            _jobTimings[e.Job.UniqueId] = DateTimeOffset.Now;

            var analyticsEvent = new AnalyticsEvent("Job Processor", analytics.EventName + " Started", e.Job.UniqueId.ToString(), value: 0);
            analyticsEvent.CustomMetrics.AddRange(analytics.CustomMetrics);
            analyticsEvent.CustomDimensions.AddRange(analytics.CustomDimensions);
            _analytics.TrackEvent(analyticsEvent);
        }

        void JobProcessor_JobEnded(object sender, JobEndedEventArgs e)
        {
            // The timing entry is removed before the end analytics are checked, so it is dropped
            // even when no end event is sent.
            if (!_jobTimings.TryRemove(e.Job.UniqueId, out var startTime))
                return;

            var analytics = e.Job.GetAnalytics(isStart: false);

            if (analytics == null)
                return;

            // The cast truncates, so a job that ran 90.7 seconds reports 90. This value is also
            // the event value.
            var elapsed = (long)(DateTimeOffset.Now - startTime).TotalSeconds;
            analytics.AddCustomMetric(AnalyticsCustomMetrics.ElapsedProcessingSeconds, elapsed);

            var jobResult = e.HasError ? "Failure" : "Completed";

            var analyticsEvent = new AnalyticsEvent("Job Processor", analytics.EventName + " " + jobResult, e.Job.UniqueId.ToString(), elapsed);
            analyticsEvent.CustomMetrics.AddRange(analytics.CustomMetrics);
            analyticsEvent.CustomDimensions.AddRange(analytics.CustomDimensions);

            if (e.Error != null)
                analyticsEvent.AttachExceptionDataToAnalytics(e.Error);

            _analytics.TrackEvent(analyticsEvent);
        }

        void JobProcessor_JobsChanged(object sender, EventArgs e)
        {
            RecordIfBlockedJobsRemain();
        }

        void RecordIfBlockedJobsRemain()
        {
            // Throttle example: if the last event was at tick 1,000,000, a check at 1,200,000 is
            // skipped because it is below 1,300,000.
            if (_environment.TickCount < _lastBlockedJobsEventTime + BlockedJobsEventCooldown)
                return;

            var jobSet = _jobProcessor.GetJobSet();
            if (!jobSet.Any())
                return;

            var states = jobSet.Select(job => job.State).ToArray();

            var queuedJobStates = states.OfType<JobState.Queued>().ToArray();
            if (!queuedJobStates.Any())
                return;

            var jobsWeCareAbout = states.OfType<JobState.Error>().ToArray();

            // Fires only when every job is either Queued or Error. For example, 3 blocked queued
            // jobs plus 1 error pass, but 3 blocked queued jobs plus 1 running job do not.
            if (states.Length != queuedJobStates.Length + jobsWeCareAbout.Length)
                return;

            // A single unblocked queued job means work can still proceed, so nothing is recorded.
            if (!Array.TrueForAll(queuedJobStates, static jobState => jobState.Blocked))
                return;

            RecordBlockedJobs(queuedJobStates);
        }

        void RecordBlockedJobs(System.Collections.Generic.IEnumerable<JobState.Queued> queuedJobStates)
        {
            // Counts queued jobs for each BlockStatus value, drops zero counts and formats each as
            // "name: count". NotBlocked always drops out because the caller passes only blocked
            // jobs.
            var statusDescriptions = ((BlockStatus[])Enum.GetValues(typeof(BlockStatus)))
                .Select(status => new System.Collections.Generic.KeyValuePair<BlockStatus, int>(status, queuedJobStates.Count(jobState => jobState.BlockStatus == status)))
                .Where(static kvp => kvp.Value > 0)
                .Select(static kvp => $"{kvp.Key}: {kvp.Value}");

            var statusString = string.Join(", ", statusDescriptions);
            _logger.Log(LogType.Info, Tags.JobProcessor, null, "Job processor stopped despite blocked jobs remaining; {status}", statusString);

            // The label carries the per-status summary, and the value is the total number of
            // blocked queued jobs.
            var analyticsEvent = new AnalyticsEvent("Job Processor", "ProcessingStoppedWithBlockedJobsRemaining", statusString, queuedJobStates.Count());
            _analytics.TrackEvent(analyticsEvent);

            // The cooldown restarts only after an event is actually recorded.
            _lastBlockedJobsEventTime = _environment.TickCount;
        }
    }
}
