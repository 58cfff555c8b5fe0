using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// JobProcessor participant that filters job execution based on whether Subscription Sync is in a
    /// Started or Paused state.
    /// </summary>
    internal sealed class SyncStatusJobProcessorControllerParticipant : IJobProcessorControllerParticipant, IDisposable
    {
        /// <inheritdoc />
        public event EventHandler ProcessRulesChanged;

        private bool _isDisposed;

        private readonly ISyncStatusEnabled _syncStatusEnabled;

        /// <summary>
        /// Constructor for sync status JobProcessor participant.
        /// </summary>
        /// <param name="syncStatusEnabled">The sync status enabled.</param>
        public SyncStatusJobProcessorControllerParticipant(ISyncStatusEnabled syncStatusEnabled)
        {
            syncStatusEnabled.IsNotNull(nameof(syncStatusEnabled));

            _syncStatusEnabled = syncStatusEnabled;

            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            _syncStatusEnabled.SyncEnabledChanged += FireProcessRulesChanged;
        }

        private void UnsubscribeToEvents()
        {
            _syncStatusEnabled.SyncEnabledChanged -= FireProcessRulesChanged;
        }

        private void FireProcessRulesChanged(object sender, EventArgs e)
        {
            ProcessRulesChanged?.Invoke(this, new EventArgs());
        }

        /// <inheritdoc />
        public IJobFilter UpdateParticipantStateAndGetFilter(IEnumerable<IJob> jobs)
        {
            // Don't create a new filter when the sync status changes, because we don't block jobs in flight, nor do we reject
            // failures that occurred while the sync status was disabled. In that way, when the sync status changes back to
            // Start, the expectation is the jobs will proceed right back where they were when the status changed to Paused.
            if (!_syncStatusEnabled.IsSyncEnabled())
            {
                return JobFilter.AllowNone;
            }

            return JobFilter.AllowAll;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;

            UnsubscribeToEvents();
        }
    }
}
