/*
 * Exposes at most one attention incident reporting how many jobs failed with error severity, and
 * only while the show-home-screen-on-failure setting is enabled. The job processor's JobsChanged
 * and JobEnded events raise AttentionSourceUpdated only when that failure count differs from the
 * last one notified, while a settings change always raises it. The incident's drive type comes
 * from the subscription of the most recently failed job. Dispose detaches all three handlers.
 */
using Autodesk.Extensions;
using Melvitia.Core.AttentionIncidentManager;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobProcessor;
using Melvitia.Core.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.AttentionManager
{
    internal sealed class FailedJobsAttentionSource : IAttentionSource, IDisposable
    {
        private readonly IReadOnlyShowHomeScreenOnJobFailureSettings _showHomeScreenOnJobFailureSettings;
        private readonly IJobProcessor _jobProcessor;
        private bool _disposed;

        private readonly object _notifyGate = new object();
        /// <summary>
        /// Starts at -1 so the first job event notifies for any job count, including 0.
        /// </summary>
        private int _lastNotifiedFailedJobCount = -1;

        public FailedJobsAttentionSource(IReadOnlyShowHomeScreenOnJobFailureSettings showHomeScreenOnJobFailureSettings, IJobProcessor jobProcessor)
        {
            Check.IsNotNull(showHomeScreenOnJobFailureSettings, nameof(showHomeScreenOnJobFailureSettings));
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));

            _showHomeScreenOnJobFailureSettings = showHomeScreenOnJobFailureSettings;
            _jobProcessor = jobProcessor;
            SubscribeEvents();
        }

        #region Event handlers

        private void JobProcessor_JobsChanged(object sender, EventArgs e)
        {
            NotifyIfFailedJobCountChanged();
        }

        private void JobProcessor_JobEnded(object sender, JobEndedEventArgs e)
        {
            NotifyIfFailedJobCountChanged();
        }

        private void NotifyIfFailedJobCountChanged()
        {
            bool shouldNotify;
            // Reading, comparing and storing happen under one lock, so two events seeing the same
            // count notify once; for example, with the count going from 2 to 3, the first event
            // notifies and the second finds 3 already recorded.
            lock (_notifyGate)
            {
                var currentCount = _jobProcessor.JobFailedWithSeverityErrorCount;
                shouldNotify = currentCount != _lastNotifiedFailedJobCount;
                _lastNotifiedFailedJobCount = currentCount;
            }

            if (shouldNotify)
            {
                AttentionSourceUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ShowHomeScreenOnJobFailureSettings_SettingsUpdated(object sender, EventArgs e)
        {
            // Enabled can change what GetAttentionIncidents returns without any change in the
            // count, so no count check is made here.
            AttentionSourceUpdated?.Invoke(this, EventArgs.Empty);
        }

        #endregion Event handlers

        public IEnumerable<IAttentionIncident> GetAttentionIncidents()
        {
            // Returning early when the count is 0 keeps First below from running on an empty set.
            if (!_showHomeScreenOnJobFailureSettings.Enabled || _jobProcessor.JobFailedWithSeverityErrorCount == 0)
            {
                return Enumerable.Empty<IAttentionIncident>();
            }

            // Each job's State is cast to IJobStateFailure and the job with the latest failure
            // CreationDateTime is chosen; OrderByDescending is stable, so among equal times the
            // first in set order wins.
            var driveType = _jobProcessor.GetFailedWithSeverityErrorJobSet()
                .ToList()
                .Select(j => new
                {
                    Job = j,
                    Failure = (IJobStateFailure)j.State
                })
                .OrderByDescending(x => x.Failure.Details.CreationDateTime)
                .First()
                .Job
                .Subscription
                .DriveType;

            var incident = new JobFailureAttentionIncident(
                "Failed Jobs",
                string.Format("There are {0} failed jobs.", _jobProcessor.JobFailedWithSeverityErrorCount),
                driveType);
            return new[] { incident };
        }

        /// <summary>
        /// Responses are ignored; the incident goes away only when the count returns to 0 or the
        /// setting is disabled.
        /// </summary>
        public void ProcessAttentionResponse(IAttentionIncident incident, string responseId)
        {
        }

        public event EventHandler<EventArgs> AttentionSourceUpdated;

        internal sealed class JobFailureAttentionIncident : IAttentionIncident
        {
            public JobFailureAttentionIncident(string title, string description, string driveType)
            {
                Title = title;
                Description = description;
                DriveType = driveType;
                // The class keeps reference equality, so each call to GetAttentionIncidents yields
                // a new incident with a new local CreateTime, distinct as a map key from earlier
                // ones.
                CreateTime = DateTime.Now;
            }

            public string Title { get; }

            public string Description { get; }

            public DateTime CreateTime { get; }

            public string DriveType { get; }
        }

        #region IDisposable

        private void SubscribeEvents()
        {
            _showHomeScreenOnJobFailureSettings.SettingsUpdated += ShowHomeScreenOnJobFailureSettings_SettingsUpdated;
            _jobProcessor.JobsChanged += JobProcessor_JobsChanged;
            _jobProcessor.JobEnded += JobProcessor_JobEnded;

        }

        private void UnsubscribeEvents()
        {
            _showHomeScreenOnJobFailureSettings.SettingsUpdated -= ShowHomeScreenOnJobFailureSettings_SettingsUpdated;
            _jobProcessor.JobsChanged -= JobProcessor_JobsChanged;
            _jobProcessor.JobEnded -= JobProcessor_JobEnded;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            UnsubscribeEvents();

            _disposed = true;
        }
        #endregion IDisposable
    }
}
