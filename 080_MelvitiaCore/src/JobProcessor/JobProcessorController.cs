/*
 * Combines a fixed set of participants into one controller. Their ProcessRulesChanged events are
 * re-raised as the controller's own. On each update every participant refreshes its state from the
 * same job list and returns a filter. These filters are merged so that a job passes only if all of
 * them allow it. Dispose detaches the participant subscriptions once.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class JobProcessorController : IJobProcessorController
    {
        public event System.EventHandler ProcessRulesChanged;

        bool _isDisposed;
        readonly List<IJobProcessorControllerParticipant> _participants;

        public JobProcessorController(IEnumerable<IJobProcessorControllerParticipant> jobProcessControllerParticipants)
        {
            Check.IsNotNull(jobProcessControllerParticipants, nameof(jobProcessControllerParticipants));

            // Copied once, so participants added to the source afterwards are not seen.
            _participants = jobProcessControllerParticipants.ToList();

            SubscribeToParticipantEvents();
        }

        void SubscribeToParticipantEvents()
        {
            _participants.ForEach(x => x.ProcessRulesChanged += Participant_ProcessRulesChanged);
        }

        void UnsubscribeToParticipantEvents()
        {
            _participants.ForEach(x => x.ProcessRulesChanged -= Participant_ProcessRulesChanged);
        }

        void Participant_ProcessRulesChanged(object sender, System.EventArgs e)
        {
            // The sender becomes the controller, not the participant that raised the change.
            ProcessRulesChanged?.Invoke(this, new System.EventArgs());
        }

        public IJobFilter UpdateParticipantStateAndGetJobFilter(IEnumerable<IJob> jobs)
        {
            var jobList = jobs.ToList();
            // jobs is materialized once so each participant sees the same list. ToArray runs every
            // participant's update now, in participant order, rather than lazily when the filter
            // is used.
            return new ConsolidatedJobFilter(_participants.Select(p => p.UpdateParticipantStateAndGetFilter(jobList)).ToArray());
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            UnsubscribeToParticipantEvents();
        }

        sealed class ConsolidatedJobFilter : IJobFilter
        {
            readonly IEnumerable<IJobFilter> _participantJobFilters;

            public ConsolidatedJobFilter(IEnumerable<IJobFilter> participantJobFilters)
            {
                Check.IsNotNull(participantJobFilters, nameof(participantJobFilters));

                _participantJobFilters = participantJobFilters;
            }

            public bool AllowJob(IJob job)
            {
                // All stops at the first filter that rejects the job, and with no participants it
                // allows every job.
                return _participantJobFilters.All(filter => filter.AllowJob(job));
            }
        }
    }
}
