using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobErrorManager;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Can interrupt the job processor based on whether there are job errors and whether the path tracker
    /// has no outstanding scans.
    /// 
    /// When a job fails while a scan is still needed, only scan jobs are allowed to run until the path
    /// tracker reports that all scans have completed. This avoids processing jobs, such as uploads of an
    /// older version of a file, before local changes have been picked up.
    /// </summary>
    internal sealed class ErrorInterruptsJobProcessorControllerParticipant :
        IJobProcessorControllerParticipant, IDisposable
    {
        private readonly IErrorInterruptsJobProcessorControllerParticipantOptions _options;
        private readonly IJobErrorManager _jobErrorManager;
        private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;

        /// <summary>
        /// This flag is only set while a failure has happened and a scan was still needed, and it
        /// is cleared on the next AllScansCompleted.
        /// </summary>
        private bool _scansMustComplete;

        public event EventHandler ProcessRulesChanged;

        public ErrorInterruptsJobProcessorControllerParticipant(
            IErrorInterruptsJobProcessorControllerParticipantOptions options,
            IJobErrorManager jobErrorManager,
            IPathsRequiringScanTracker pathsRequiringScanTracker)
        {
            Check.IsNotNull(options, nameof(options));
            Check.IsNotNull(jobErrorManager, nameof(jobErrorManager));
            Check.IsNotNull(pathsRequiringScanTracker, nameof(pathsRequiringScanTracker));

            _options = options;
            _jobErrorManager = jobErrorManager;
            _pathsRequiringScanTracker = pathsRequiringScanTracker;

            // Handlers are attached only when enabled; otherwise the flag never changes and the
            // filter always allows all jobs.
            if (_options.Enabled)
            {
                _jobErrorManager.JobFailed += JobErrorManager_JobFailed;
                _pathsRequiringScanTracker.AllScansCompleted += PathsRequiringScanTracker_AllScansCompleted;
            }
        }

        public void Dispose()
        {
            // Unsubscribing is harmless even when nothing was attached, because removing a handler
            // that was never added has no effect.
            _jobErrorManager.JobFailed -= JobErrorManager_JobFailed;
            _pathsRequiringScanTracker.AllScansCompleted -= PathsRequiringScanTracker_AllScansCompleted;
        }

        private void JobErrorManager_JobFailed(object sender, EventArgs e)
        {
            // A failure with no outstanding scan does not restrict jobs, and a second failure
            // while already restricted raises no duplicate change event.
            if (_pathsRequiringScanTracker.ScanNeeded && !_scansMustComplete)
            {
                _scansMustComplete = true;
                ProcessRulesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void PathsRequiringScanTracker_AllScansCompleted(object sender, EventArgs e)
        {
            // The event is raised only on a real transition, so listeners are not told about a
            // change that did not happen.
            if (_scansMustComplete)
            {
                _scansMustComplete = false;
                ProcessRulesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IJobFilter UpdateParticipantStateAndGetFilter(IEnumerable<IJob> jobs)
        {
            if (!_options.Enabled) return JobFilter.AllowAll;

            if (!_scansMustComplete)
                return JobFilter.AllowAll;

            // The jobs sequence is enumerated once here and then checked against the materialised
            // array.
            var scanProjectJobs = jobs.Where(job => job.Type == JobType.ScanProject).ToArray();

            // If every scan job is in an error state the scans cannot complete, so stop restricting jobs.
            if (scanProjectJobs.Any() && scanProjectJobs.All(job => job.State is JobState.Error))
                return JobFilter.AllowAll;

            // With no scan jobs at all the filter stays scan-only, waiting for the tracker to
            // report completion.
            return JobFilter.ScanOnly;
        }
    }

    /// <summary>
    /// Options which control an ErrorInterruptsJobProcessorControllerParticipant
    /// </summary>
    internal sealed class ErrorInterruptsJobProcessorControllerParticipantOptions :
        IErrorInterruptsJobProcessorControllerParticipantOptions
    {
        public ErrorInterruptsJobProcessorControllerParticipantOptions(IFeatureFlags featureFlags)
        {
            _featureFlags = featureFlags;
        }

        private IFeatureFlags _featureFlags;

        /// <summary>
        /// The feature flag is read on every access, so Enabled can change at runtime; the
        /// constructor reads it once, so subscriptions made there do not follow later changes.
        /// </summary>
        public bool Enabled => _featureFlags.UseScanning;
    }

    internal interface IErrorInterruptsJobProcessorControllerParticipantOptions
    {
        bool Enabled { get; }
    }
}
