/*
 * Merges attention incidents from every injected source into one cached list, plus a map from each
 * incident to the source that produced it. Any source's AttentionSourceUpdated event, or
 * InitializeAttentionIncidents, triggers a rebuild; overlapping rebuild requests are folded into
 * the one already running, which loops until none is pending and then raises
 * AttentionStatusChanged. ProcessAttentionResponse uses the map to hand a user's response back to
 * the owning source. Dispose detaches from the sources so later updates no longer rebuild the
 * cache.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Core.AttentionIncidentManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.AttentionManager
{
    /// <summary>
    /// <inheritdoc cref="IAttentionManager"/>
    /// </summary>
    public sealed class AttentionManager : IAttentionManager, IDisposable
    {
        private bool _disposed;
        private readonly object _refreshGate = new object();
        /// <summary>
        /// True while one caller runs the rebuild loop; guarded by _refreshGate together with
        /// _refreshNeeded, which records requests that arrived meanwhile.
        /// </summary>
        private bool _refreshing;
        private bool _refreshNeeded;

        /// <summary>
        /// Replaced by a newly built list on each rebuild rather than edited in place, so a caller
        /// holding the returned sequence keeps a stable snapshot.
        /// </summary>
        private IEnumerable<IAttentionIncident> _attentionIncidents = Array.Empty<IAttentionIncident>();
        private Dictionary<IAttentionIncident, IAttentionSource> _incidentToSourceMap = new Dictionary<IAttentionIncident, IAttentionSource>();
        private readonly IEnumerable<IAttentionSource> _attentionSources;
        
        private readonly ILogger _logger;

        /// <inheritdoc cref="IAttentionManager.AttentionStatusChanged"/>
        public event EventHandler AttentionStatusChanged;

        /// <summary>
        /// Creates an instance of the AttentionManager class
        /// </summary>
        /// <param name="attentionSources">Sources of Attention Incidents</param>
        /// <param name="logger">Logger</param>
        public AttentionManager(IEnumerable<IAttentionSource> attentionSources, ILogger logger)
        {
            Check.IsNotNull(attentionSources, nameof(attentionSources));
            Check.IsNotNull(logger, nameof(logger));

            // Copied once so the same sources are subscribed here, read on every rebuild and
            // unsubscribed in Dispose.
            _attentionSources = attentionSources.ToList();
            _logger = logger.CreateContextLogger(new[] { nameof(AttentionManager) });

            foreach (var attentionSource in _attentionSources)
            {
                attentionSource.AttentionSourceUpdated += AttentionSource_OnUpdate;
            }
        }

        /// <inheritdoc cref="IAttentionManager.GetAttentionIncidents()"/>
        public IEnumerable<IAttentionIncident> GetAttentionIncidents()
        {
            return _attentionIncidents;
        }

        /// <inheritdoc cref="IAttentionManager.GetDialogAttentionIncidents()"/>
        public IEnumerable<IDialogAttentionIncident> GetDialogAttentionIncidents()
        {
            return _attentionIncidents.OfType<IDialogAttentionIncident>();
        }

        /// <inheritdoc cref="IAttentionManager.ProcessAttentionResponse(IAttentionIncident, string)"/>
        public void ProcessAttentionResponse(IAttentionIncident incident, string responseId)
        {
            // Incidents from an older snapshot may be absent from the current map; they are logged
            // and dropped without notifying anyone.
            if (!_incidentToSourceMap.TryGetValue(incident, out IAttentionSource attentionSource))
            {
                var nullSourceMessage = $"Attention incident source not found for incident of type {incident.Title}";
                _logger.Log(LogType.Error, nullSourceMessage);
                return;
            }
            attentionSource.ProcessAttentionResponse(incident, responseId);
            // The cached list is not rebuilt here; it changes only when a source raises its update
            // event.
            AttentionStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc cref="IAttentionManager.InitializeAttentionIncidents()"/>
        public void InitializeAttentionIncidents()
        {
            RefreshAttentionIncidents();
        }

        #region Event Handlers

        private void AttentionSource_OnUpdate(object sender, EventArgs e)
        {
            RefreshAttentionIncidents();
        }

        #endregion Event Handlers

        private void RefreshAttentionIncidents()
        {
            if (_disposed)
            {
                return;
            }

            lock (_refreshGate)
            {
                // Example: while thread A is rebuilding, thread B sets _refreshNeeded and returns
                // at once; A then runs another pass that covers B's request, and only A raises the
                // event.
                if (_refreshing)
                {
                    _refreshNeeded = true;
                    return;
                }

                _refreshing = true;
            }

            bool hasRefreshedSuccessfully = false;
            bool refreshReleased = false;

            try
            {
                while (true)
                {
                    lock (_refreshGate)
                    {
                        // Cleared before each pass so a request arriving during the pass forces
                        // one more.
                        _refreshNeeded = false;
                    }

                    try
                    {
                        RefreshAttentionIncidentsCore();
                        hasRefreshedSuccessfully = true;
                    }
                    catch (Exception ex)
                    {
                        // Pending requests are dropped with this break and the finally block
                        // clears _refreshing; if an earlier pass succeeded, the event is still
                        // raised.
                        _logger.Log(LogType.Error, "Failed to refresh attention incidents.", ex);
                        break;
                    }

                    lock (_refreshGate)
                    {
                        // Checked and cleared under the same lock the entry path uses, so a new
                        // request either sets the flag in time for another pass or finds
                        // _refreshing false and starts its own rebuild.
                        if (!_refreshNeeded)
                        {
                            _refreshing = false;
                            refreshReleased = true;
                            break;
                        }
                    }
                }
            }
            finally
            {
                if (!refreshReleased)
                {
                    lock (_refreshGate)
                    {
                        _refreshing = false;
                    }
                }
            }

            // Raised outside the lock and after _refreshing is cleared, so a handler that triggers
            // another update starts a fresh rebuild instead of being folded away.
            if (hasRefreshedSuccessfully)
            {
                AttentionStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds into locals and publishes only at the end, so an exception from any source leaves
        /// the previous list and map unchanged. An incident returned by two sources appears twice
        /// in the list but maps to the later source.
        /// </summary>
        private void RefreshAttentionIncidentsCore()
        {
            var incidents = new List<IAttentionIncident>();
            var incidentToSourceMap = new Dictionary<IAttentionIncident, IAttentionSource>();

            foreach (var attentionSource in _attentionSources)
            {
                var currentIncidents = attentionSource.GetAttentionIncidents();
                incidents.AddRange(currentIncidents);

                foreach (var incident in currentIncidents)
                {
                    incidentToSourceMap[incident] = attentionSource;
                }
            }

            _attentionIncidents = incidents;
            _incidentToSourceMap = incidentToSourceMap;
        }

        public void Dispose()
        {
            // Repeat calls do nothing; a rebuild already running on another thread still
            // completes.
            if (_disposed)
            {
                return;
            }

            foreach (var attentionSource in _attentionSources)
            {
                attentionSource.AttentionSourceUpdated -= AttentionSource_OnUpdate;
            }

            _disposed = true;
        }
    }
}
