using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Autodesk.Common.Logging;

namespace Melvitia.Core.JobProcessor
{
    /// <summary>
    /// Blocks all permissions jobs until the startup scan workflow finishes, then releases only those
    /// whose subscription is not impacted by the captured startup hint paths. Once the snapshot is
    /// exhausted (normal scans have reprocessed all startup files) the gate opens for the rest of the
    /// session.
    /// </summary>
    internal sealed class StartupPermissionsGateParticipant : IJobProcessorControllerParticipant, IDisposable
    {
        private readonly IStartupScanWorkflowMonitor _startupScanWorkflowMonitor;
        private readonly IPathsRequiringScanTracker _pathsRequiringScanTracker;
        private readonly ILogger _logger;

        /// <summary>
        /// 0 means closed, 1 means open; it is only ever set through Interlocked, and once open it
        /// never closes.
        /// </summary>
        private int _startupGateOpen;
        private volatile bool _workflowFinished;
        private readonly object _snapshotLock = new object();
        private HashSet<string>? _startupHintPaths;
        private DateTime _workflowCompletedAt;
        private volatile bool _longStandingGateWarningLogged;

        /// <inheritdoc />
        public event EventHandler? ProcessRulesChanged;

        public StartupPermissionsGateParticipant(
            IStartupScanWorkflowMonitor startupScanWorkflowMonitor,
            IPathsRequiringScanTracker pathsRequiringScanTracker,
            ILogger logger)
        {
            _startupScanWorkflowMonitor = startupScanWorkflowMonitor;
            _pathsRequiringScanTracker = pathsRequiringScanTracker;
            _logger = logger;
            _startupScanWorkflowMonitor.WorkflowCompleted += OnWorkflowCompleted;
        }

        private void OnWorkflowCompleted(object? sender, EventArgs e)
        {
            // Unsubscribes first so the snapshot is taken only once.
            _startupScanWorkflowMonitor.WorkflowCompleted -= OnWorkflowCompleted;

            // Paths compare case-insensitively, so differently cased copies of one path count as
            // one hint.
            var snapshot = new HashSet<string>(
                _pathsRequiringScanTracker.ChangedPathsFromUserActivity.Select(p => p.Value),
                StringComparer.OrdinalIgnoreCase);

            _logger.Log(LogType.Debug, "Startup workflow completed; captured {pathCount} startup hint paths for gate evaluation.", snapshot.Count);

            // The snapshot is assigned before _workflowFinished is set, so a reader that sees the
            // workflow as finished also finds the snapshot.
            _startupHintPaths = snapshot;
            _workflowCompletedAt = DateTime.UtcNow;
            _workflowFinished = true;
            if (snapshot.Count == 0)
            {
                OpenGate();
            }
            else
            {
                // A non-empty snapshot keeps the gate closed; raising the event makes the
                // controller re-evaluate with the per-path filter.
                ProcessRulesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OpenGate()
        {
            // Only the first caller logs and raises the event; later calls do nothing.
            if (Interlocked.Exchange(ref _startupGateOpen, 1) == 0)
            {
                _logger.Log(LogType.Information, Tags.Permissions, Array.Empty<KeyValuePair<string, string>>(),
                    "Startup permissions gate opened; permissions jobs are now unblocked.");
                ProcessRulesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _startupScanWorkflowMonitor.WorkflowCompleted -= OnWorkflowCompleted;
        }

        /// <inheritdoc />
        public IJobFilter UpdateParticipantStateAndGetFilter(IEnumerable<IJob> jobs)
        {
            // Fast path: once open, no more path work is done.
            if (_startupGateOpen == 1)
            {
                return JobFilter.AllowAll;
            }

            if (!_workflowFinished)
            {
                // Before the workflow completes, every permissions job is blocked.
                return JobFilter.BlockPermissions;
            }

            // Recompute from the live set so paths removed since the snapshot (already processed by a
            // normal scan) no longer hold back permissions.
            var currentPaths = new HashSet<string>(
                _pathsRequiringScanTracker.ChangedPathsFromUserActivity.Select(p => p.Value),
                StringComparer.OrdinalIgnoreCase);

            List<string> pendingStartupPaths;
            lock (_snapshotLock)
            {
                var snapshot = _startupHintPaths;
                // A null snapshot here means there is nothing to wait for, so the gate opens.
                if (snapshot == null)
                {
                    OpenGate();
                    return JobFilter.AllowAll;
                }

                var before = snapshot.Count;
                // The snapshot only shrinks: paths added after the capture never enter it, e.g. 3
                // hints with 1 rescanned leave 2.
                snapshot.IntersectWith(currentPaths);
                if (snapshot.Count < before)
                {
                    _logger.Log(LogType.Debug, "Startup hint snapshot shrunk: {before} → {after} pending paths.",
                        before, snapshot.Count);
                }

                // Copied under the lock so the filter does not share the mutable set.
                pendingStartupPaths = snapshot.ToList();
            }

            if (pendingStartupPaths.Count == 0)
            {
                OpenGate();
                return JobFilter.AllowAll;
            }

            // Warns once, after 5 minutes closed, and does not reopen the gate.
            if (!_longStandingGateWarningLogged &&
                (DateTime.UtcNow - _workflowCompletedAt).TotalMinutes >= 5)
            {
                _longStandingGateWarningLogged = true;
                _logger.Log(
                    LogType.Warning,
                    Tags.Permissions,
                    Array.Empty<KeyValuePair<string, string>>(),
                    "Startup permissions gate has been closed for over 5 minutes with {pathCount} " +
                    "pending hint paths. A startup scan job may have failed permanently.",
                    pendingStartupPaths.Count);
            }

            return new StartupTrackerFilter(pendingStartupPaths);
        }

        /// <summary>
        /// Allows (or rather does not block) a job unless it is a permissions job whose subscription folder
        /// intersects one of the pending startup hint paths.
        /// </summary>
        private sealed class StartupTrackerFilter : IJobFilter
        {
            private readonly IReadOnlyList<string> _pendingStartupPaths;

            public StartupTrackerFilter(IReadOnlyList<string> pendingStartupPaths)
            {
                _pendingStartupPaths = pendingStartupPaths;
            }

            public bool AllowJob(IJob job)
            {
                if (job.Family != JobFamily.Permissions)
                {
                    return true;
                }

                // A permissions job without a path cannot be matched to a hint, so it is allowed.
                var subscriptionPath = job.Path?.Value;
                if (subscriptionPath == null)
                {
                    return true;
                }

                // Releases only subscriptions that are not awaiting gate release, i.e. that are not impacted by the captured startup hint paths. Other subscriptions continue to be blocked.
                return !_pendingStartupPaths.Any(hintPath => Autodesk.Common.IO.Directory.IsDescendentOf(hintPath, subscriptionPath));
            }
        }
    }
}
